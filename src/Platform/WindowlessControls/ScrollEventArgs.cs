using System;
using Quaratia.Platform.Drawing;

namespace Quaratia.Platform.WindowlessControls
{
    internal class ScrollEventArgs : EventArgs
    {
        public ScrollEventArgs(AxPointF oldLocation, AxPointF newLocation)
        {
            OldLocation = oldLocation;
            NewLocation = newLocation;
        }
        public AxPointF OldLocation { get; private set; }
        public AxPointF NewLocation { get; private set; }
    }
}
