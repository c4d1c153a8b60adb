using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    /// <summary>
    /// Text and IsReadOnly are read from the wrapped TextArea on every access, and nothing is
    /// cached.
    /// </summary>
    public class RPTextArea:RPTextWidget
    {
        internal RPTextArea(TextArea ta)
            : base(ta)
        {}


        //Returns the text of the text area
        public override string Text
        {
            get
            {
                var ta = this.GetObjectTypedAs<TextArea>();
                return ta.Text;
            }
        }


        //Returns true if the text area is read-only, false otherwise
        public bool IsReadOnly
        {
            get
            {
                var ta = this.GetObjectTypedAs<TextArea>();
                return ta.ReadOnly;
            }
        }
    }
}
