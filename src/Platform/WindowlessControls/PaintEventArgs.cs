using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// The graphics to paint with, and the area needing paint in the control's own coordinates.
    /// </summary>
    internal class PaintEventArgs : EventArgs
    {
        public PaintEventArgs(IGraphics graphics, AxRectangleF clipRectangle)
        {
            Graphics = graphics;
            ClipRectangle = clipRectangle;
        }
        public IGraphics Graphics { get; private set; }
        public AxRectangleF ClipRectangle { get; private set; }
    }
}
