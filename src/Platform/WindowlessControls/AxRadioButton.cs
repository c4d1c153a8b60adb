/*
 * A check button used as a radio button: it turns off the undetermined state and reports the
 * radio-button control type to its base class.
 */
using System.Windows.Forms;
using Quaratia.Platform.Theme;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    class AxRadioButton : AxCheckButton
    {
        public AxRadioButton( )
        {
            AllowUndeterminedState = false;
        }

        protected override ControlType ControlType
        {
            get
            {
                return ControlType.RadioButton;
            }
        }
    }
}
