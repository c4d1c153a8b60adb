/*
 * Converts ResizeBoxMovementFreedom flag values to a comma-separated name list and back, through
 * two static methods on a class that cannot be instantiated.
 */
using System;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel
{
	[ComVisible(true)]
	internal class ResizeBoxMovementFreedomFunctions
	{
		private ResizeBoxMovementFreedomFunctions() { }

		[ComVisible(true)]
		public static string GetString(ResizeBoxMovementFreedom f)
		{
			// Starts from "None" and appends ",Name" for each set flag, then strips "None,":
			// LeftRight|UpDown gives "None,LeftRight,UpDown" and then "LeftRight,UpDown", while no
			// flags leaves "None".
			string s = "None";
			if ((f & ResizeBoxMovementFreedom.LeftRight) > 0) s = s + ",LeftRight";
			if ((f & ResizeBoxMovementFreedom.UpDown) > 0) s = s + ",UpDown";
			if ((f & ResizeBoxMovementFreedom.UpRight) > 0) s = s + ",UpRight";
			if ((f & ResizeBoxMovementFreedom.DownLeft) > 0) s = s + ",DownLeft";
			if ((f & ResizeBoxMovementFreedom.UpLeft) > 0) s = s + ",UpLeft";
			if ((f & ResizeBoxMovementFreedom.DownRight) > 0) s = s + ",DownRight";
			s = s.Replace("None,", "");

			return s;
		}

		[ComVisible(true)]
		public static ResizeBoxMovementFreedom GetResizeBoxMovementFreedom(string s)
		{
			ResizeBoxMovementFreedom f = ResizeBoxMovementFreedom.None;

			// Matches by substring, so order and separators are ignored and "None" or unknown text
			// adds nothing; a null string throws.
			if (s.IndexOf("LeftRight") >= 0) 
				f = f | ResizeBoxMovementFreedom.LeftRight;
			if (s.IndexOf("UpDown") >= 0)
				f = f | ResizeBoxMovementFreedom.UpDown;
			if (s.IndexOf("UpRight") >= 0)
				f = f | ResizeBoxMovementFreedom.UpRight;
			if (s.IndexOf("DownLeft") >= 0)
				f = f | ResizeBoxMovementFreedom.DownLeft;
			if (s.IndexOf("UpLeft") >= 0)
				f = f | ResizeBoxMovementFreedom.UpLeft;
			if (s.IndexOf("DownRight") >= 0)
				f = f | ResizeBoxMovementFreedom.DownRight;

			return f;
		}
	}
}
