/*
 * Event signature for paint events, carrying the sender and a PaintEventArgs.
 */
namespace Quaratia.Platform.WindowlessControls
{
    internal delegate void PaintEventHandler(object sender, PaintEventArgs e);
}
