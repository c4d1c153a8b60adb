using Quaratia.DocumentModel.Objects;

namespace Quaratia.Document.Widgets
{
    /// <summary>
    /// Read-only view of a RadioButton. IsChecked maps to Selected, and Group is read from the
    /// wrapped object on every access.
    /// </summary>
    public class RPRadioButton : RPWidget
    {
        internal RPRadioButton(RadioButton rb)
            : base(rb)
        {
        }

        //Returns true if the control is checked, false if it is not
        public bool IsChecked
        {
            get
            {
                var radio = this.GetObjectTypedAs<RadioButton>();
                return radio.Selected;
            }
        }

        //Returns the identifier string for the radio button group this radio button belongs to.
        public string Group
        {
            get
            {
                var radio = this.GetObjectTypedAs<RadioButton>();
                return radio.RadioGroup;
            }
        }
        
    }
}
