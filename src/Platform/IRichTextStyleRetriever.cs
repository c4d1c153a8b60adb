using Quaratia.Platform.Controls;

namespace Quaratia.Platform
{
    /// <summary>
    /// Builds the widget style of a text run. The document model supplies it through
    /// AxAttributedString.StyleRetriever, since the style classes live there.
    /// </summary>
    public interface IRichTextStyleRetriever
    {
        IWidgetStyle GetRichTextStyle(TextRun run);
    }
}
