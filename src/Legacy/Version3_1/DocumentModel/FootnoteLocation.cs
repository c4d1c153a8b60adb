namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Where a footnote badge sits on an object: centred on its top-right corner, or inside it.
	/// </summary>
	internal enum FootnoteLocation
	{
		OnCorner,
		InsideCorner
	}
}
