/*
 * Read-only text box view in which each property fetches the wrapped TextBox and returns one of
 * its settings as stored: the text, the maximum length, character masking and the read-only flag.
 * Text overrides the member declared by RPTextWidget.
 */
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPTextbox : RPTextWidget
    {
        internal RPTextbox(TextBox tb)
            : base(tb)
        {
        }

        public override string Text
        {
            get
            {
                var tb = GetObjectTypedAs<TextBox>();
                return tb.Text;
            }
        }

        public int MaxLength
        {
            get
            {
                var tb = GetObjectTypedAs<TextBox>();
                // The limit is passed through unchanged; no range is applied here.
                return tb.MaxLength;
            }
        }

        public bool MaskCharacters
        {
            get
            {
                var tb = GetObjectTypedAs<TextBox>();
                // Reports the box's MaskText setting under the name MaskCharacters.
                return tb.MaskText;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                var tb = GetObjectTypedAs<TextBox>();
                return tb.ReadOnly;
            }
        }
    }
}
