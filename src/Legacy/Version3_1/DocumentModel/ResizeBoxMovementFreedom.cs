using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The directions a resize box may be dragged in; stored as a comma list of names
	/// (ResizeBoxMovementFreedomFunctions).
	/// </summary>
	[Flags]
	internal enum ResizeBoxMovementFreedom
	{
		None = 0,
		LeftRight = 1,
		UpDown = 2,
		UpRight = 16,
		DownLeft = 32,
		UpLeft = 64,
		DownRight = 128
	}
}
