namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// Custom is a cursor loaded from a resource.
	/// </summary>
	internal enum AxCursorType
	{
		Default,
		Arrow,
		Cross,
		WaitCursor,
		IBeam,
		Hand,
		SizeNWSE,
		SizeNS,
		SizeNESW,
		SizeWE,
		SizeAll,
		HSplit,
		VSplit,
		OpenHand,
		Add,
		Remove,
		Custom
	}
}
