namespace Quaratia.Legacy.Version3_1.DocumentModel.Edit
{
	/// <summary>
	/// What a TreeEdit did to its tree.
	/// </summary>
	internal enum TreeEditType
	{
		AddNode,
		DeleteNode,
		MoveNode,
		RenameNode
	}
}
