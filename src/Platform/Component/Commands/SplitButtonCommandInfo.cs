using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.Component.Commands
{
    /// <summary>
    /// A button with a drop-down arrow: Value is true for a press of the button, false for a
    /// press of the arrow, with PopupLocation set to where the drop-down belongs.
    /// </summary>
    internal class SplitButtonCommandInfo : CommandInfo
    {
        private IImage _Image;

        public SplitButtonCommandInfo()
            : base(CommandType.SplitButton)
        {
        }

        public IImage Image
        {
            get { return _Image; }
            set
            {
                _Image = value;
                if (ImageChanged != null) ImageChanged(this, EventArgs.Empty);
            }
        }

        public event EventHandler ImageChanged;

        public AxPointF PopupLocation { get; set; }
    }
}
