/*
 * Handler signature for events raised when a diagram object collection is reordered.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void OrderChangedEventHandler(object sender, OrderChangedEventArgs e);
}
