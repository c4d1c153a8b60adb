/*
 * Builds a fixed-size options dialog in code and hands its results back through an event and
 * properties rather than writing them into the document. The caller passes the option list and the
 * multiple flag, may set ShowMultiple before showing it, then reads Options and Multiple from its
 * AcceptChanges handler or after the dialog closes with OK.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Quaratia.Legacy.Version3_1.DocumentModel;
using Quaratia.Legacy.Version3_1.DocumentModel.Objects.EditorDialogs;

namespace Quaratia.Legacy.Version3_1.Editors
{
	/// <summary>
	/// The dialog that edits a list object's options: a SelectObjectCheckList over the option
	/// list, a check box for multiple selection (shown when ShowMultiple is set) and OK/Cancel.
	/// OK raises AcceptChanges; Options and Multiple then hold the edited values.
	/// </summary>
	internal class SelectDropdownEditor : Form
	{
		private SelectObjectCheckList _CheckList;
		private CheckBox _MultipleCheckBox;
		private ArrayList _Options;

		public event EventHandler AcceptChanges;

		public SelectDropdownEditor(PersistableDocument doc, ArrayList options, bool multiple)
		{
			// Options returns this same list; no copy is taken here, and the check list is given
			// the same reference.
			_Options = options;

			Text = "Edit Options";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			ClientSize = new System.Drawing.Size(300, 330);

			_CheckList = new SelectObjectCheckList(true, true, true);
			_CheckList.Document = doc;
			_CheckList.SelectObjectArrayList = options;
			// The check list spans 8 to 292 across the 300-wide client area, the same 8-pixel
			// margins the check box and the Cancel button (217 + 75) keep.
			_CheckList.SetBounds(8, 8, 284, 250);

			_MultipleCheckBox = new CheckBox();
			_MultipleCheckBox.Text = "Allow multiple selections";
			_MultipleCheckBox.Checked = multiple;
			// Hidden until ShowMultiple is set, yet Multiple still reports the passed-in flag
			// while it stays hidden.
			_MultipleCheckBox.Visible = false;
			_MultipleCheckBox.SetBounds(8, 264, 284, 20);

			Button okButton = new Button();
			okButton.Text = "OK";
			okButton.DialogResult = DialogResult.OK;
			okButton.SetBounds(136, 296, 75, 23);
			// Setting DialogResult ends a modal ShowDialog, and this click still raises
			// AcceptChanges; Enter reaches the same handler through AcceptButton.
			okButton.Click += new EventHandler(OkButton_Click);

			Button cancelButton = new Button();
			cancelButton.Text = "Cancel";
			cancelButton.DialogResult = DialogResult.Cancel;
			// Cancel, or Escape through CancelButton, closes without raising AcceptChanges.
			cancelButton.SetBounds(217, 296, 75, 23);

			AcceptButton = okButton;
			CancelButton = cancelButton;
			Controls.AddRange(new Control[] { _CheckList, _MultipleCheckBox, okButton, cancelButton });
		}

		public bool ShowMultiple
		{
			get { return _MultipleCheckBox.Visible; }
			set { _MultipleCheckBox.Visible = value; }
		}

		public ArrayList Options
		{
			get { return _Options; }
		}

		public bool Multiple
		{
			get { return _MultipleCheckBox.Checked; }
		}

		private void OkButton_Click(object sender, EventArgs e)
		{
			if (AcceptChanges != null)
				AcceptChanges(this, EventArgs.Empty);
		}
	}
}
