/*
 * Carries the data for three kinds of document-model events. Each class keeps the one value handed
 * to its constructor in a private field and returns it through a get-only property, so handlers
 * can read it but not replace it.
 */
using System;
using System.Runtime.InteropServices;



namespace Quaratia.Legacy.Version3_1.DocumentModel
{
	#region StyleEventArgs

	/// <summary>
	/// StyleEventArgs
	/// </summary>
	internal class StyleEventArgs
	{
		#region Constructors (1) 

		/// <summary>
		/// No null check is made, so a null style is stored and later returned as null by Style.
		/// </summary>
		public StyleEventArgs(Style s)
		{
			_Style = s;
		}

		#endregion Constructors 

		#region Properties (1) 

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public Style Style
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _Style; }
		}

		#endregion Properties 
		#region Instance Variables (1) 

		private Style _Style;

		#endregion Instance Variables 
	}

	#endregion


	#region AnnotationEventArgs

	/// <summary>
	/// AnnotationEventArgs
	/// </summary>
	internal class AnnotationEventArgs : System.EventArgs
	{
		#region Constructors (1) 

        /// <summary>
        /// Accepts any PersistableObject, including null, and hands the same reference back through
        /// Object.
        /// </summary>
        public AnnotationEventArgs(PersistableObject c)
		{
			_Object = c;
		}

		#endregion Constructors 

		#region Properties (1) 

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public PersistableObject Object
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _Object; }
		}

		#endregion Properties 
		#region Instance Variables (1) 

		private PersistableObject _Object;

		#endregion Instance Variables 
	}

	#endregion

	#region MeasurementUnitsChangedEventArgs

	/// <summary>
	/// MeasurementUnitsChangedEventArgs
	/// </summary>
	internal class MeasurementUnitsChangedEventArgs : System.EventArgs
	{
		#region Constructors (1) 

		/// <summary>
		/// Stores only the units passed in as oldUnits; this object carries no other units value.
		/// </summary>
		public MeasurementUnitsChangedEventArgs(DiagramUnits oldUnits)
		{
			_OldUnits = oldUnits;
		}

		#endregion Constructors 

		#region Properties (1) 

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public DiagramUnits OldUnits
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get { return _OldUnits; }
		}

		#endregion Properties 
		#region Instance Variables (1) 

		private DiagramUnits _OldUnits;

		#endregion Instance Variables 
	}

	#endregion

}
