/*
 * Base for text widgets; each subclass decides how Text is read from its wrapped TextObject.
 */
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public abstract class RPTextWidget : RPWidget
    {
        internal RPTextWidget(TextObject txt)
            : base(txt)
        {
        }

        public abstract string Text
        {
            get;
        }
    }
}
