namespace Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor
{
	/// <summary>
	/// How the editor an object hands out is shown: the diagram editor itself, a control laid over
	/// the object, or a modal dialog.
	/// </summary>
	internal enum EditMode
	{
		DiagramEditor,
		InPlace,
		ModalDialog
	}
}
