using Quaratia.Platform;
using Quaratia.Platform.Controls;

namespace Quaratia.DocumentModel
{
    /// <summary>
    /// Hands the platform's text runs a rich-text style holding the run's formatting.
    /// </summary>
    public class RichTextStyleRetriever : IRichTextStyleRetriever
    {
        public IWidgetStyle GetRichTextStyle(TextRun run)
        {
            return new RichTextStyle(run);
        }
    }
}
