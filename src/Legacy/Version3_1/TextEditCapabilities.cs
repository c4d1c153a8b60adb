using System;

namespace Quaratia.Legacy.Version3_1
{
	/// <summary>
	/// The style settings a diagram object lets the user edit; an object's TextEditCapabilities
	/// combines the flags it supports.
	/// </summary>
	[Flags]
	internal enum TextEditCapabilities
	{
		None = 0,
		StyleName = 1 << 0,
		FontFamily = 1 << 1,
		FontSize = 1 << 2,
		Bold = 1 << 3,
		Italic = 1 << 4,
		Underline = 1 << 5,
		FontColor = 1 << 6,
		FillColor = 1 << 7,
		BorderColor = 1 << 8,
		BorderWidth = 1 << 9,
		Shape = 1 << 10,
		HorizontalAlignLeft = 1 << 11,
		HorizontalAlignCenter = 1 << 12,
		HorizontalAlignRight = 1 << 13,
		VerticalAlignTop = 1 << 14,
		VerticalAlignMiddle = 1 << 15,
		VerticalAlignBottom = 1 << 16
	}
}
