/*
 * Declares the signature for handlers that receive a TreeMapNodeEventArgs from a sender.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void TreeMapNodeEventHandler(object sender, TreeMapNodeEventArgs e);
}
