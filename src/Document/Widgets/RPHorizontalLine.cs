/*
 * Wraps a horizontal line as a widget with no extra members.
 */
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPHorizontalLine : RPWidget
    {
        internal RPHorizontalLine(HorizontalLine hl)
            : base(hl)
        {
        }
    }
}
