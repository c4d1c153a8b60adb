namespace Quaratia.Legacy.Version3_1.DocumentModel.Edit
{
	/// <summary>
	/// What a DiagramEdit did to its diagram.
	/// </summary>
	internal enum DiagramEditAction
	{
		Add,
		Delete,
		Move,
		Resize,
		Group,
		Ungroup,
		BringForward,
		BringToFront,
		SendBackward,
		SendToBack,
		AddAnnotation,
		RemoveAnnotation,
		AddLink,
		RemoveLink,
		SetTemplate
	}
}
