/*
 * Event signature for drag events, carrying the sender and an AxDragEventArgs.
 */
namespace Quaratia.Platform.WindowlessControls
{
    internal delegate void AxDragEventHandler(object sender, AxDragEventArgs e);
}
