namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// Handlers learn only that a row was inserted, because the args are empty.
	/// </summary>
	internal delegate void RowEventHandler(object sender, RowEventArgs e);
}
