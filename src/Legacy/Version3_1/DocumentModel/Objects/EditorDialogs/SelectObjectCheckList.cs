/*
 * Lets a user edit an ArrayList of SelectObject items through a CheckedListBox whose rows mirror
 * the list by index. Every edit changes the list first, then calls PopulateCheckList to rebuild
 * all rows, then restores a selection index. The list must be assigned through
 * SelectObjectArrayList before the buttons are used. Document is only handed to each SelectObject
 * the control creates, and the constructor flags show or hide the add panel, the remove buttons
 * and the edit button.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Web;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects.EditorDialogs
{
	internal class SelectObjectCheckList : System.Windows.Forms.UserControl
	{
		/// <summary>
		/// Holds the caller's own list instance, so checking, moving, adding and removing items
		/// change it directly.
		/// </summary>
		private System.Collections.ArrayList _SelectObjectArrayList;
		private Quaratia.Legacy.Version3_1.DocumentModel.PersistableDocument _Document;
		private System.Windows.Forms.CheckedListBox CheckList;
		private System.Windows.Forms.Panel ButtonPanel;
		private System.Windows.Forms.Button MoveUpButton;
		private System.Windows.Forms.Button MoveDownButton;
		private System.Windows.Forms.Button DeleteButton;
		private System.Windows.Forms.Panel AddPanel;
		private System.Windows.Forms.Button AddButton;
		private System.Windows.Forms.TextBox FieldNameTextBox;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button EditButton;
		private System.Windows.Forms.Button AddListButton;
		private System.Windows.Forms.Button DeleteAllButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SelectObjectCheckList(bool showadd, bool showremove, bool showedit) : this()
		{
			this.ShowAdd = showadd;
			this.ShowRemove = showremove;
			this.ShowEdit = showedit;
		}

		public SelectObjectCheckList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.CheckList = new System.Windows.Forms.CheckedListBox();
			this.ButtonPanel = new System.Windows.Forms.Panel();
			this.DeleteButton = new System.Windows.Forms.Button();
			this.MoveDownButton = new System.Windows.Forms.Button();
			this.MoveUpButton = new System.Windows.Forms.Button();
			this.AddPanel = new System.Windows.Forms.Panel();
			this.AddButton = new System.Windows.Forms.Button();
			this.FieldNameTextBox = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.EditButton = new System.Windows.Forms.Button();
			this.AddListButton = new System.Windows.Forms.Button();
			this.DeleteAllButton = new System.Windows.Forms.Button();
			this.ButtonPanel.SuspendLayout();
			this.AddPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// CheckList
			// 
			this.CheckList.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CheckList.Location = new System.Drawing.Point(0, 40);
			this.CheckList.Name = "CheckList";
			this.CheckList.Size = new System.Drawing.Size(208, 184);
			this.CheckList.TabIndex = 0;
			this.CheckList.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CheckList_ItemCheck);
			// 
			// ButtonPanel
			// 
			this.ButtonPanel.Controls.Add(this.DeleteAllButton);
			this.ButtonPanel.Controls.Add(this.EditButton);
			this.ButtonPanel.Controls.Add(this.DeleteButton);
			this.ButtonPanel.Controls.Add(this.MoveDownButton);
			this.ButtonPanel.Controls.Add(this.MoveUpButton);
			this.ButtonPanel.Dock = System.Windows.Forms.DockStyle.Right;
			this.ButtonPanel.Location = new System.Drawing.Point(208, 40);
			this.ButtonPanel.Name = "ButtonPanel";
			this.ButtonPanel.Size = new System.Drawing.Size(96, 184);
			this.ButtonPanel.TabIndex = 1;
			// 
			// DeleteButton
			// 
			this.DeleteButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.DeleteButton.Location = new System.Drawing.Point(8, 96);
			this.DeleteButton.Name = "DeleteButton";
			this.DeleteButton.Size = new System.Drawing.Size(80, 23);
			this.DeleteButton.TabIndex = 7;
			this.DeleteButton.Text = "Remove";
			this.DeleteButton.Click += new System.EventHandler(this.DeleteButton_Click);
			// 
			// MoveDownButton
			// 
			this.MoveDownButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.MoveDownButton.Location = new System.Drawing.Point(8, 32);
			this.MoveDownButton.Name = "MoveDownButton";
			this.MoveDownButton.Size = new System.Drawing.Size(80, 24);
			this.MoveDownButton.TabIndex = 1;
			this.MoveDownButton.Text = "Move Down";
			this.MoveDownButton.Click += new System.EventHandler(this.MoveDownButton_Click);
			// 
			// MoveUpButton
			// 
			this.MoveUpButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.MoveUpButton.Location = new System.Drawing.Point(8, 0);
			this.MoveUpButton.Name = "MoveUpButton";
			this.MoveUpButton.Size = new System.Drawing.Size(80, 24);
			this.MoveUpButton.TabIndex = 0;
			this.MoveUpButton.Text = "Move Up";
			this.MoveUpButton.Click += new System.EventHandler(this.MoveUpButton_Click);
			// 
			// AddPanel
			// 
			this.AddPanel.Controls.Add(this.AddListButton);
			this.AddPanel.Controls.Add(this.AddButton);
			this.AddPanel.Controls.Add(this.FieldNameTextBox);
			this.AddPanel.Controls.Add(this.label1);
			this.AddPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.AddPanel.Location = new System.Drawing.Point(0, 0);
			this.AddPanel.Name = "AddPanel";
			this.AddPanel.Size = new System.Drawing.Size(304, 40);
			this.AddPanel.TabIndex = 2;
			// 
			// AddButton
			// 
			this.AddButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AddButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.AddButton.Location = new System.Drawing.Point(128, 8);
			this.AddButton.Name = "AddButton";
			this.AddButton.Size = new System.Drawing.Size(80, 23);
			this.AddButton.TabIndex = 7;
			this.AddButton.Text = "Add";
			this.AddButton.Click += new System.EventHandler(this.AddButton_Click);
			// 
			// FieldNameTextBox
			// 
			this.FieldNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.FieldNameTextBox.Location = new System.Drawing.Point(8, 8);
			this.FieldNameTextBox.Name = "FieldNameTextBox";
			this.FieldNameTextBox.Size = new System.Drawing.Size(112, 20);
			this.FieldNameTextBox.TabIndex = 8;
			this.FieldNameTextBox.Text = "";
			// 
			// label1
			// 
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.label1.Location = new System.Drawing.Point(8, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(88, 23);
			this.label1.TabIndex = 6;
			this.label1.Text = "Add new option";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// EditButton
			// 
			this.EditButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.EditButton.Location = new System.Drawing.Point(8, 64);
			this.EditButton.Name = "EditButton";
			this.EditButton.Size = new System.Drawing.Size(80, 24);
			this.EditButton.TabIndex = 8;
			this.EditButton.Text = "Edit";
			this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
			// 
			// AddListButton
			// 
			this.AddListButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AddListButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.AddListButton.Location = new System.Drawing.Point(216, 9);
			this.AddListButton.Name = "AddListButton";
			this.AddListButton.Size = new System.Drawing.Size(80, 23);
			this.AddListButton.TabIndex = 9;
			this.AddListButton.Text = "Add List";
			this.AddListButton.Click += new System.EventHandler(this.AddListButton_Click);
			// 
			// DeleteAllButton
			// 
			this.DeleteAllButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.DeleteAllButton.Location = new System.Drawing.Point(8, 128);
			this.DeleteAllButton.Name = "DeleteAllButton";
			this.DeleteAllButton.Size = new System.Drawing.Size(80, 23);
			this.DeleteAllButton.TabIndex = 9;
			this.DeleteAllButton.Text = "Remove All";
			this.DeleteAllButton.Click += new System.EventHandler(this.DeleteAllButton_Click);
			// 
			// SelectObjectCheckList
			// 
			this.Controls.Add(this.CheckList);
			this.Controls.Add(this.ButtonPanel);
			this.Controls.Add(this.AddPanel);
			this.Name = "SelectObjectCheckList";
			this.Size = new System.Drawing.Size(304, 224);
			this.ButtonPanel.ResumeLayout(false);
			this.AddPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		[ComVisible(true)]
		public ArrayList SelectObjectArrayList
		{
			[ComVisible(true)]
			get
			{
				return _SelectObjectArrayList;
			}

			[ComVisible(true)]
			set
			{
				// Assigning null keeps the old rows on screen.
				_SelectObjectArrayList = value;

				if(value != null)
					PopulateCheckList();
			}
		}

		[ComVisible(true)]
		public Quaratia.Legacy.Version3_1.DocumentModel.PersistableDocument Document
		{
			[ComVisible(true)]
			get
			{
				return this._Document;
			}

			[ComVisible(true)]
			set
			{
				this._Document = value;
			}
		}

		[ComVisible(true)]
		public bool ShowAdd
		{
			[ComVisible(true)]
			get
			{
				return AddPanel.Visible;
			}

			[ComVisible(true)]
			set
			{
				AddPanel.Visible = value;
			}
		}

		[ComVisible(true)]
		public bool ShowRemove
		{
			[ComVisible(true)]
			get
			{
				return DeleteButton.Visible;
			}

			[ComVisible(true)]
			set
			{
				// One flag drives both remove buttons, but the getter reads only DeleteButton.
				DeleteButton.Visible = value;
				DeleteAllButton.Visible = value;
			}
		}

		[ComVisible(true)]
		public bool ShowEdit
		{
			[ComVisible(true)]
			get
			{
				return EditButton.Visible;
			}

			[ComVisible(true)]
			set
			{
				EditButton.Visible = value;
			}
		}

		/// <summary>
		/// Refills every row, so row i always shows list item i with its Selected state.
		/// </summary>
		private void PopulateCheckList()
		{
			CheckList.Items.Clear();
			foreach(SelectObject item in _SelectObjectArrayList)
			{
				CheckList.Items.Add(item.TextValue, item.Selected);
			}
		}

		private void CheckList_ItemCheck(object sender, System.Windows.Forms.ItemCheckEventArgs e)
		{
			// Any new state other than Checked, including Indeterminate, sets Selected to false.
			SelectObject selectObject = (SelectObject)_SelectObjectArrayList[e.Index];
			if(e.NewValue == CheckState.Checked)
				selectObject.Selected = true;
			else
				selectObject.Selected = false;
		}

		private void MoveUpButton_Click(object sender, System.EventArgs e)
		{
			int selectedIndex = CheckList.SelectedIndex;

			// Only items below the top can move up. With [A,B,C] and C selected, inserting a new C
			// at 1 gives [A,C,B,C], and removing index 3 gives [A,C,B].
			if(selectedIndex != -1 && selectedIndex > 0)
			{
				string text = (string)CheckList.Items[selectedIndex];
				bool check = CheckList.CheckedIndices.Contains(selectedIndex);
				_SelectObjectArrayList.Insert(selectedIndex - 1, new SelectObject(this.Document, text, check));
				_SelectObjectArrayList.RemoveAt(selectedIndex + 1);
				PopulateCheckList();
				CheckList.SelectedIndex = selectedIndex - 1;
			}

		}

		private void MoveDownButton_Click(object sender, System.EventArgs e)
		{
			int selectedIndex = CheckList.SelectedIndex;

			// With [A,B,C] and A selected, inserting a new A at 2 gives [A,B,A,C], removing index
			// 0 gives [B,A,C], and the selection goes to 1. Only the text and check state carry
			// over to the new item.
			if(selectedIndex != -1 && selectedIndex < CheckList.Items.Count-1)
			{
				string text = (string)CheckList.Items[selectedIndex];
				bool check = CheckList.CheckedIndices.Contains(selectedIndex);
				_SelectObjectArrayList.Insert(selectedIndex + 2, new SelectObject(this.Document, text, check));
				_SelectObjectArrayList.RemoveAt(selectedIndex);
				PopulateCheckList();
				CheckList.SelectedIndex = selectedIndex + 1;
			}
		}

		private void AddButton_Click(object sender, System.EventArgs e)
		{
			if(FieldNameTextBox.Text.Length > 0)
			{
				int selectedIndex = CheckList.SelectedIndex;
				// Inserts after the selection, or appends when the last item is selected. With no
				// selection (-1), a non-empty list gets the new item at the top; in an empty list,
				// -1 equals Count-1, so the item is appended.
				if (selectedIndex != this._SelectObjectArrayList.Count - 1)
				{
					_SelectObjectArrayList.Insert(selectedIndex + 1, new SelectObject(this.Document, FieldNameTextBox.Text, false));
				}
				else
				{
					_SelectObjectArrayList.Add(new SelectObject(this.Document, FieldNameTextBox.Text, false));
				}
				PopulateCheckList();
				// Count has already grown here, so the selection lands on the new item. For
				// example, [A,B,C] with 1 selected inserts at 2, Count becomes 4, and index 2 is
				// selected.
				if(selectedIndex != this._SelectObjectArrayList.Count - 1)
				{
				  CheckList.SelectedIndex = selectedIndex + 1;
				}
				FieldNameTextBox.Text = "";
			}
		}

		private void AddListButton_Click(object sender, System.EventArgs e)
		{

			SelectAddItemsEditor dlg = new SelectAddItemsEditor();
			if(dlg.ShowDialog() == DialogResult.OK)
			{
				int SelectedIndex = CheckList.SelectedIndex;
				string namesString = dlg.ListText;

				// A CRLF ending leaves an empty string between CR and LF, and the length check
				// below drops it.
				string[] names = namesString.Split(new char[]{'\n', '\r'});

				foreach(string name in names)
				{
					if(name.Length > 0)
					{
						// SelectedIndex follows the last item placed, so the names keep their
						// input order. They are inserted one after another behind a middle
						// selection, or appended when nothing or the last item is selected.
						if (SelectedIndex != -1 && SelectedIndex != this._SelectObjectArrayList.Count - 1)
						{
							_SelectObjectArrayList.Insert(SelectedIndex + 1, new SelectObject(this.Document, name, false));
							SelectedIndex++;
						}
						else if(SelectedIndex == -1)
						{
							_SelectObjectArrayList.Add(new SelectObject(this.Document, name, false));
							SelectedIndex = this._SelectObjectArrayList.Count - 1;
						}
						else
						{
							_SelectObjectArrayList.Add(new SelectObject(this.Document, name, false));
							SelectedIndex++;
						}
					}
				}
				PopulateCheckList();
				if(SelectedIndex != 0)
					CheckList.SelectedIndex = SelectedIndex;
				else
					CheckList.SelectedIndex = SelectedIndex;
			}
		}

		private void EditButton_Click(object sender, System.EventArgs e)
		{
			if (CheckList.SelectedIndex != -1)
			{
				int SelectedIndex = CheckList.SelectedIndex;
				SelectObject selectObject = (SelectObject) _SelectObjectArrayList[SelectedIndex];
				SelectItemEditor dlg = new SelectItemEditor();
				dlg.NameValue = selectObject.TextValue;
				// Only TextValue changes, so the item keeps its Selected state. Cancelling or
				// entering an empty name changes nothing.
				if (dlg.ShowDialog() == DialogResult.OK && dlg.NameValue.Length > 0)
				{
					selectObject.TextValue = dlg.NameValue;
					PopulateCheckList();
					CheckList.SelectedIndex = SelectedIndex;
				}
			}
		}

		private void DeleteButton_Click(object sender, System.EventArgs e)
		{
			if (CheckList.SelectedIndex != -1)
			{
				int selectedIndex = CheckList.SelectedIndex;
				_SelectObjectArrayList.RemoveAt(selectedIndex);
				PopulateCheckList();
				// The selection moves to the item that filled the removed slot, or to the new last
				// item. An empty list is left with no selection.
				if(selectedIndex < CheckList.Items.Count)
				{
					CheckList.SelectedIndex = selectedIndex;
				}
				else if(CheckList.Items.Count > 0)
				{
					CheckList.SelectedIndex = CheckList.Items.Count - 1;
				}
			}
		}

		private void DeleteAllButton_Click(object sender, System.EventArgs e)
		{
			// Clears the caller's list itself, not only the rows.
			_SelectObjectArrayList.Clear();
			PopulateCheckList();
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Returning true marks the Enter key as handled after the add runs.
			if (keyData.Equals(Keys.Enter) && this.FieldNameTextBox.Focused)
			{
				AddButton_Click(this, EventArgs.Empty);
				return true;
			}
			return base.ProcessCmdKey (ref msg, keyData);
		}
	}
}
