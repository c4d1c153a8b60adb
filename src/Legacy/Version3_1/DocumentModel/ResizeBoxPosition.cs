namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// Where a resize box sits on its object; stored by name (ResizeBoxPositionFunctions).
	/// </summary>
	internal enum ResizeBoxPosition
	{
		Free,
		TopLeft,
		Top,
		TopRight,
		Left,
		Right,
		BottomLeft,
		Bottom,
		BottomRight
	}
}
