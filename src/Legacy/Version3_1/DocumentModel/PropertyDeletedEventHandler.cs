/*
 * Handler signature for events reporting a deleted annotation property.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void PropertyDeletedEventHandler(object sender, PropertyDeletedEventArgs e);
}
