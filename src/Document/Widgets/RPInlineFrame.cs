/*
 * Wraps an inline frame widget, adding its default target and scrollbar setting to the common
 * widget properties read from the model.
 */
using Quaratia.DocumentModel.Interaction;
using Quaratia.DocumentModel.Objects;
using Quaratia.Document.Widgets;

namespace Quaratia.Document.Widgets
{
    public class RPInlineFrame : RPWidget
    {
        private RPTarget _Target;

        internal RPInlineFrame(Quaratia.DocumentModel.Objects.InlineFrame frame) : base(frame)
        {}

        public RPTarget Target
        { get {
                // The target wrapper is built on the first read and then cached, so later reads
                // return the same object even if the model's default target changes.
                if (_Target == null)
                    _Target = new RPTarget(this.GetObjectTypedAs<Quaratia.DocumentModel.Objects.InlineFrame>().DefaultTarget);
                return _Target;
        }}

        public RPScrollbars Scrollbars
        {get {
                Quaratia.DocumentModel.Objects.InlineFrame frame = this.GetObjectTypedAs<Quaratia.DocumentModel.Objects.InlineFrame>();
                string scrollbars = frame.Scrollbars;
                // Matching is exact and case-sensitive. "No" gives Hidden, "Yes" gives Both, and
                // null or any other text gives Auto.
                if (scrollbars != null)
                {
                    switch (scrollbars)
                    {
                        case "No":
                            return RPScrollbars.Hidden;
                        case "Yes":
                            return RPScrollbars.Both;
                    }
                }
                return RPScrollbars.Auto;
        }}
    }
}
