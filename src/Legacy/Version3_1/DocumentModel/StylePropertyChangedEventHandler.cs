/*
 * Declares the signature for handlers told through StylePropertyChangedEventArgs which style
 * property changed.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void StylePropertyChangedEventHandler(object sender, StylePropertyChangedEventArgs e);
}
