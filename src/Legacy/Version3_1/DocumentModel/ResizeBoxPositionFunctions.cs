/*
 * Converts the nine ResizeBoxPosition values to their member names and back. Each string matches
 * the enum name exactly, so the two methods round-trip.
 */
using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	internal class ResizeBoxPositionFunctions
	{
		/// <summary>
		/// The private constructor keeps the class from being instantiated; both of its members are
		/// static.
		/// </summary>
		private ResizeBoxPositionFunctions() { }

		public static string GetString(ResizeBoxPosition r)
		{
			switch (r)
			{
				case ResizeBoxPosition.Free:
					return "Free";
				case ResizeBoxPosition.TopLeft:
					return "TopLeft";
				case ResizeBoxPosition.Top:
					return "Top";
				case ResizeBoxPosition.TopRight:
					return "TopRight";
				case ResizeBoxPosition.Left:
					return "Left";
				case ResizeBoxPosition.Right:
					return "Right";
				case ResizeBoxPosition.BottomLeft:
					return "BottomLeft";
				case ResizeBoxPosition.Bottom:
					return "Bottom";
				case ResizeBoxPosition.BottomRight:
					return "BottomRight";
				default:
					// Any value outside the nine named ones, such as an integer cast to the enum,
					// throws a plain Exception.
					throw new Exception("Invlaid Enum value");
			}
		}

		public static ResizeBoxPosition GetResizeBoxPosition(string s)
		{
			switch (s)
			{
				case "Free":
					return ResizeBoxPosition.Free;
				case "TopLeft":
					return ResizeBoxPosition.TopLeft;
				case "Top":
					return ResizeBoxPosition.Top;
				case "TopRight":
					return ResizeBoxPosition.TopRight;
				case "Left":
					return ResizeBoxPosition.Left;
				case "Right":
					return ResizeBoxPosition.Right;
				case "BottomLeft":
					return ResizeBoxPosition.BottomLeft;
				case "Bottom":
					return ResizeBoxPosition.Bottom;
				case "BottomRight":
					return ResizeBoxPosition.BottomRight;
				default:
					// Matching is case sensitive, so "topleft" or a null string reaches this
					// branch and throws.
					throw new Exception("Invlaid Enum value");
			}
		}
	}
}
