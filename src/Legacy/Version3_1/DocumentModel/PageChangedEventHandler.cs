/*
 * Handler signature for TreeMap page-changed events, which carry no data.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal delegate void PageChangedEventHandler(object sender, PageChangedEventArgs e);
}
