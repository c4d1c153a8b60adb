using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	/// <summary>
	/// An object the diagram editor can open an editor for.
	/// </summary>
	internal interface IEditableObject
	{
		bool CanEdit { get; }
		object GetEditor(IDiagramEditor diagEd, out EditMode mode);
	}
}
