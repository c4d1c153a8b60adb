namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// A control that keeps its own undo history instead of the document's.
	/// </summary>
	internal interface IHandlesOwnUndo
	{
		void Undo();
		void Redo();
	}
}
