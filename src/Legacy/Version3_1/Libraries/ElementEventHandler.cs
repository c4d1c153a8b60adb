/*
 * The handler signature for events that carry an ElementEventArgs.
 */
namespace Quaratia.Legacy.Version3_1.Libraries
{
	internal delegate void ElementEventHandler(object sender, ElementEventArgs e);
}
