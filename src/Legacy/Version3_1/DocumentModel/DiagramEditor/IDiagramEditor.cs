using Quaratia.Legacy.Version3_1.DocumentModel.Edit;

namespace Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor
{
	/// <summary>
	/// The editor an object's in-place editor or dialog hands its finished edit to.
	/// </summary>
	internal interface IDiagramEditor
	{
		void ApplyEdit(DocumentEdit edit);
	}
}
