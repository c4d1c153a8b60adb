/*
 * Declares the signature for handlers that receive a StyleEventArgs from a sender.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void StyleEventHandler(object sender, StyleEventArgs e);
}
