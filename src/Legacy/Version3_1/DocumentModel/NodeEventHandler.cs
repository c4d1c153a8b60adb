/*
 * Handler signature for events about an added or removed node.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void NodeEventHandler(object sender, NodeEventArgs e);
}
