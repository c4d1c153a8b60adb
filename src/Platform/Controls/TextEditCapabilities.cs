using System;

namespace Quaratia.Platform.Controls
{
	/// <summary>
	/// The style properties a widget lets the user edit. Saved as a long, so each member keeps its
	/// bit: add new members at the end and never reorder them.
	/// </summary>
	[Flags]
	public enum TextEditCapabilities : long
	{
		None = 0,
		StyleName = 1L << 0,
		FontFamily = 1L << 1,
		FontSize = 1L << 2,
		Bold = 1L << 3,
		Italic = 1L << 4,
		Underline = 1L << 5,
		FontFill = 1L << 6,
		Fill = 1L << 7,
		FillWithGradient = 1L << 8,
		FillWithAlpha = 1L << 9,
		FillWithNoFill = 1L << 10,
		BorderFill = 1L << 11,
		BorderFillWithGradient = 1L << 12,
		BorderFillWithAlpha = 1L << 13,
		BorderFillWithNoFill = 1L << 14,
		BorderWidth = 1L << 15,
		LinePattern = 1L << 16,
		LineEnds = 1L << 17,
		HorizontalAlignLeft = 1L << 18,
		HorizontalAlignCenter = 1L << 19,
		HorizontalAlignRight = 1L << 20,
		VerticalAlignTop = 1L << 21,
		VerticalAlignMiddle = 1L << 22,
		VerticalAlignBottom = 1L << 23,
		PaddingLeft = 1L << 24,
		PaddingTop = 1L << 25,
		PaddingRight = 1L << 26,
		PaddingBottom = 1L << 27,
		LineSpacing = 1L << 28,
		BulletedList = 1L << 29,
		NumberedList = 1L << 30,
		Image = 1L << 31,
		MouseOver = 1L << 32,
		MouseDown = 1L << 33,
		Selected = 1L << 34,
		Disabled = 1L << 35
	}
}
