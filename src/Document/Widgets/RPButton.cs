/*
 * Wraps a Button model object and reads its text from the model on each access, with nothing
 * cached.
 */
using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    public class RPButton : RPTextWidget
    {
        internal RPButton(Button b) : base(b) 
        { }

        //Returns the text of the button
        public override string Text
        {
            get
            {
                var button = this.GetObjectTypedAs<Button>();
                return button.Text;
            }
        }
        
    }
}
