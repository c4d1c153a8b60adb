namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The kind of page fragment: a page, a template or a reference.
	/// </summary>
	internal enum PageFragmentType
	{
		Page,
		Template,
		Reference
	}
}
