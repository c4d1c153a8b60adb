namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	/// <summary>
	/// Static keeps every object tied to its context until Close; Weak unties each one as soon as
	/// its data has been saved or loaded.
	/// </summary>
	internal enum DocumentPersistenceMode
	{
		Static,
		Weak
	}
}
