using System;
using System.Collections.Generic;
using Quaratia.DocumentModel.DiagramEditor;
using Quaratia.DocumentModel.Edit;
using System.Runtime.InteropServices;

namespace Quaratia.DocumentModel.Objects
{
	/// <summary>
	/// An edit that will atomically update radio buttons.
	/// </summary>
	internal class RadioButtonCollectionEdit : DocumentEdit
	{
		/// <summary>
		/// Object constructor
		/// </summary>
		public RadioButtonCollectionEdit(
			IEnumerable<DiagramObject> objects,
			string group )
		{
			// Objects that are not radio buttons are skipped. Old groups are read when the edit is
			// built, so it must be created before any group changes.
			_RadioButtonCollection = new DiagramObjectCollection();
			_RadioButtonToOldGroup = new Dictionary<RadioButton, string>();

			// Collect the radio buttons and remember their current groups
			foreach( var diagramObject in objects )
				if( ( diagramObject as RadioButton ) != null )
				{
					RadioButton rdo = ( RadioButton )diagramObject;
					_RadioButtonCollection.Add( rdo );
					// The indexer overwrites rather than throwing, so a button listed twice keeps
					// one old-group entry.
					_RadioButtonToOldGroup[ rdo ] = rdo.RadioGroup;
				}

			// Get the new group
			_NewGroup = group;
		}

		/// <summary>
		/// Gets the radio button collection that this edit affects.
		/// </summary>
		[ComVisible(true)]
		public IEnumerable<DiagramObject> RadioButtonCollection
		{
			[ComVisible(true)]
			get { return _RadioButtonCollection; }
		}

		/// <summary>
		/// Commit the changes on these entities.
		/// </summary>
		[ComVisible(true)]
		public override void Commit()
		{
			// Every button gets the same group. RollBack instead restores each button's own
			// recorded group. With no radio buttons, both do nothing.
			foreach( RadioButton radioButton in _RadioButtonCollection )
				radioButton.RadioGroup = _NewGroup;
			base.Commit();
		}

		/// <summary>
		/// Reset the state of all objects.
		/// </summary>
		[ComVisible(true)]
		public override void RollBack()
		{
			foreach( RadioButton radioButton in _RadioButtonCollection )
				radioButton.RadioGroup = _RadioButtonToOldGroup[ radioButton ];
			base.RollBack();
		}

		/// <summary>
		/// The new group name.
		/// </summary>
		private readonly string _NewGroup;

		/// <summary>
		/// The collection of radio buttons to affect.
		/// </summary>
		private readonly DiagramObjectCollection _RadioButtonCollection;

		/// <summary>
		/// The old radio group for these buttons.
		/// </summary>
		private readonly Dictionary<RadioButton, string> _RadioButtonToOldGroup;
	}
}
