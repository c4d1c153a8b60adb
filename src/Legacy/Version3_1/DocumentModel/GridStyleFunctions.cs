/*
 * Converts grid styles in both directions between the GridStyle enum and the strings "Dots",
 * "Lines" and "None", as static COM-visible helpers.
 */
namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	using System;
	using System.Runtime.InteropServices;
	using Quaratia.Platform;

	internal class GridStyleFunctions
	{
		private GridStyleFunctions() {}

		[ComVisible(true)]
		public static GridStyle GetGridStyle(string s)
		{
			switch(s)
			{
			case "Dots":
				return GridStyle.Dots;
			case "Lines":
				return GridStyle.Lines;
			case "None":
				return GridStyle.None;
			// Matching is exact and case-sensitive, so null or any other string falls through here
			// and throws.
			default:
				throw new Exception("Invalid enum value.");
			}
		}
		[ComVisible(true)]
		public static string GetString(GridStyle g)
		{
			switch(g)
			{
			case GridStyle.Dots:
				return "Dots";
			case GridStyle.Lines:
				return "Lines";
			case GridStyle.None:
				return "None";
			default:
				throw new Exception("Invalid enum value.");
			}
		}
	}
}
