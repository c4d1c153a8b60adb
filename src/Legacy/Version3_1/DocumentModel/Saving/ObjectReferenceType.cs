namespace Quaratia.Legacy.Version3_1.DocumentModel.Saving
{
	/// <summary>
	/// A strong reference keeps its object in a saved file; a weak one is kept only when the object
	/// is saved for another reason.
	/// </summary>
	internal enum ObjectReferenceType
	{
		Strong,
		Weak
	}
}
