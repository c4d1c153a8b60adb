/*
 * Undoable edit that swaps a ListObject's option list and its multiple-selection flag. The
 * constructor records the current values, Commit applies the new pair and RollBack restores the
 * recorded pair, each before calling the base DocumentEdit method.
 */
using System.Collections;
using System.Windows;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using Quaratia.Legacy.Version3_1.DocumentModel.Edit;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects {
	class ListObjectEdit : DocumentEdit {
		ListObject _EditedObject;
		ArrayList _OldOptions;
		bool _OldMultiple;

		ArrayList _NewOptions;
		bool _NewMultiple;

		/// <summary>
		/// Build this before changing lo, since the old values are read from it here.
		/// </summary>
		public ListObjectEdit(ListObject lo, ArrayList newOptions, bool newMultiple) {
			_EditedObject = lo;
			_OldOptions = lo.Options;
			_OldMultiple = lo.Multiple;

			_NewOptions = newOptions;
			_NewMultiple = newMultiple;
		}

		[ComVisible(true)]
		public ListObject EditedObject {
			[ComVisible(true)]
			get { return _EditedObject; }
		}

		[ComVisible(true)]
		public override void Commit() {
			_EditedObject.Options = _NewOptions;
			_EditedObject.Multiple = _NewMultiple;
			base.Commit();
		}

		[ComVisible(true)]
		public override void RollBack() {
			_EditedObject.Options = _OldOptions;
			_EditedObject.Multiple = _OldMultiple;
			base.RollBack();
		}
	}
}
