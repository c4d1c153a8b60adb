/*
 * Event signature for mouse events, carrying the sender and a MouseEventArgs.
 */
using Quaratia.Constants;

namespace Quaratia.Platform.WindowlessControls
{
    internal delegate void MouseEventHandler(object sender, MouseEventArgs e);
}
