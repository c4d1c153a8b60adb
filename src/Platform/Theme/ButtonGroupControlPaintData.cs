/*
 * Paint data for a button group: per-button widths and states plus the focused button's index,
 * with ControlType fixed to ButtonGroup.
 */
using System.Collections.Generic;

namespace Quaratia.Platform.Theme
{
    internal class ButtonGroupControlPaintData : ControlPaintData
    {
        public IEnumerable<float> ButtonWidths { get; set; }
        public IEnumerable<ControlState> ButtonStates { get; set; }
        public int FocusedButton { get; set; }

        public ButtonGroupControlPaintData()
        {
            ControlType = ControlType.ButtonGroup;
        }
    }
}
