using System;

namespace Quaratia.DocumentModel
{
	/// <summary>
	/// Maps DiagramUnits to and from the names they are saved under. Matching is exact and
	/// case-sensitive. An unknown value or string throws.
	/// </summary>
	internal class DiagramUnitsFunctions
	{
		private DiagramUnitsFunctions()
		{
		}

		public static string GetString( DiagramUnits d )
		{
			switch( d )
			{
				case DiagramUnits.Inches:
					return "Inches";
				case DiagramUnits.Pixels:
					return "Pixels";
				case DiagramUnits.Centimeters:
					return "Centimeters";
			}

			throw new Exception( "Should never get here." );
		}

		public static DiagramUnits GetDiagramUnits( string s )
		{
			switch( s )
			{
				case "Inches":
					return DiagramUnits.Inches;
				case "Pixels":
					return DiagramUnits.Pixels;
				case "Centimeters":
					return DiagramUnits.Centimeters;
			}
			throw new Exception( "Should never get here." );
		}
	}
}
