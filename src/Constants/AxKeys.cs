using System;

namespace Quaratia.Constants
{
	/// <summary>
	/// Keyboard keys and modifiers. Values equal those of System.Windows.Forms.Keys, so the
	/// platform code converts between the two by casting. SpaceModifier is the one addition: an
	/// otherwise unused modifier bit set while the space bar is held.
	/// </summary>
	[Flags]
	internal enum AxKeys
	{
		None = 0,
		Back = 8,
		Tab = 9,
		Enter = 13,
		Escape = 27,
		Space = 32,
		PageUp = 33,
		PageDown = 34,
		End = 35,
		Home = 36,
		Left = 37,
		Up = 38,
		Right = 39,
		Down = 40,
		Delete = 46,
		D0 = 48, D1 = 49, D2 = 50, D3 = 51, D4 = 52, D5 = 53, D6 = 54, D7 = 55, D8 = 56, D9 = 57,
		A = 65, B = 66, C = 67, D = 68, E = 69, F = 70, G = 71, H = 72, I = 73, J = 74, K = 75, L = 76, M = 77,
		N = 78, O = 79, P = 80, Q = 81, R = 82, S = 83, T = 84, U = 85, V = 86, W = 87, X = 88, Y = 89, Z = 90,
		LeftAlt = 164,
		RightAlt = 165,
		OemSemicolon = 186,
		OemComma = 188,
		OemPeriod = 190,
		OemOpenBrackets = 219,
		OemCloseBrackets = 221,
		OemQuotes = 222,
		KeyCode = 0xFFFF,
		Shift = 0x10000,
		Control = 0x20000,
		Alt = 0x40000,
		SpaceModifier = 0x80000,
		Modifiers = unchecked((int)0xFFFF0000)
	}
}
