/*
 * Event signature for clicks, carrying the sender and a ClickEventArgs.
 */
namespace Quaratia.Platform.WindowlessControls
{
    internal delegate void ClickEventHandler(object sender, ClickEventArgs e);
}
