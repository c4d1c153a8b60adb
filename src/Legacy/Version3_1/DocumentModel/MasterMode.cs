namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// How a master is placed: as a normal object on the page, or as the page's background (what
	/// templates become). Saved as its number.
	/// </summary>
	internal enum MasterMode
	{
		Normal = 0,
		Background = 1
	}
}
