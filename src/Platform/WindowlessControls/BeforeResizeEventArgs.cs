using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    /// <summary>
    /// Size holds the requested size; a handler may replace it before it is applied.
    /// </summary>
    internal class BeforeResizeEventArgs : EventArgs
    {
        public AxSizeF Size { get; set; }
    }
}
