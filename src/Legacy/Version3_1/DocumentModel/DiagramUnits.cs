/*
 * Defines a document's measurement units, a four-sided float margin struct, and helpers that turn
 * a unit into its name and back for storage.
 */
using System;

namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	/// <summary>
	/// The document's measurement units; stored by name (DiagramUnitsFunctions).
	/// </summary>
	internal enum DiagramUnits
	{
		Pixels,
		Inches,
		Centimeters
	}

	internal struct MarginsF
	{
		private float _Left;
		private float _Right;
		private float _Top;
		private float _Bottom;

		public MarginsF( float left, float right, float top, float bottom )
		{
			_Left = left;
			_Right = right;
			_Top = top;
			_Bottom = bottom;
		}
		
		public float Left { get{ return _Left; } set{ _Left = value;} }
		public float Right { get{ return _Right; } set{ _Right = value;} }
		public float Top { get{ return _Top; } set{ _Top = value;} }
		public float Bottom { get{ return _Bottom; } set{ _Bottom = value;} }
	}

	internal class DiagramUnitsFunctions
	{
		private DiagramUnitsFunctions()
		{
		}

		/// <summary>
		/// Maps each unit to the same text as its member name, and GetDiagramUnits is the exact
		/// inverse, so a value survives a round trip.
		/// </summary>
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

			// Reached only for a value outside the three named members, such as an integer cast to
			// DiagramUnits.
			throw new Exception( "Should never get here." );
		}

		/// <summary>
		/// Matching is case-sensitive, so "inches", null or any other text falls through to the
		/// exception.
		/// </summary>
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
