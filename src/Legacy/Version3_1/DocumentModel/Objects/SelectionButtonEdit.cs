/*
 * An undoable document edit that sets a SelectionButton's Selected flag. The old value is captured
 * at construction; Commit sets the new value and RollBack restores the old one, each before
 * calling the base.
 */
using System.Windows.Forms;
using Quaratia.Legacy.Version3_1.Drawing;
using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;
using Quaratia.Legacy.Version3_1.DocumentModel.Edit;
using Quaratia.Legacy.Version3_1.Editors;
using Quaratia.Legacy.Version3_1.DocumentModel.Saving;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects
{
	internal class SelectionButtonEdit : DocumentEdit
	{
		private SelectionButton _EditedObject;
		private bool _OldSelected, _NewSelected;
		public SelectionButtonEdit( SelectionButton sb, bool newSelected )
		{
			_EditedObject = sb;
			// Captured now, so the edit must be created before Selected changes, or RollBack would
			// restore the new value.
			_OldSelected = sb.Selected;
			_NewSelected = newSelected;
		}

		public SelectionButton EditedObject
		{
			get
			{
				return _EditedObject;
			}
		}

		public override void Commit()
		{
			_EditedObject.Selected = _NewSelected;
			base.Commit();
		}

		public override void RollBack()
		{
			_EditedObject.Selected = _OldSelected;
			base.RollBack();
		}
	}

}
