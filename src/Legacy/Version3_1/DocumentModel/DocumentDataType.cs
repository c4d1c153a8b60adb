namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The kind of value an annotation field holds; stored by name (DocumentDataTypeFunctions).
	/// </summary>
	internal enum DocumentDataType
	{
		Text,
		Number,
		Date,
		SelectList,
		Hyperlink,
		Workflow
	}
}
