/*
 * Wraps a vertical line model object and adds nothing beyond RPWidget.
 */
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPVerticalLine :RPWidget
    {
        internal RPVerticalLine(VerticalLine vl)
            : base(vl)
        { }
    }
}
