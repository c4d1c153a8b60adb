/*
 * Handler signature for Table's column-inserted events, which carry no data.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal delegate void ColumnEventHandler(object sender, ColumnEventArgs e);
}
