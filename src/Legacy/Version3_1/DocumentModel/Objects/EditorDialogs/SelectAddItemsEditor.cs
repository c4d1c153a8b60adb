/*
 * Shows a fixed-size modal dialog in which the user types values, one per line, into a multiline
 * text box. The caller can prefill the text and reads ListText after the dialog closes. OK and
 * Cancel set DialogResult. Cancel is also the form's CancelButton, so Escape closes the dialog
 * with Cancel.
 */
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects.EditorDialogs
{
	internal class SelectAddItemsEditor : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label SelectListLabel;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.TextBox ListTextBox;
		private System.Windows.Forms.Button CancelBtn;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public SelectAddItemsEditor(string listtext)
		{
			InitializeComponent();

			//Initialize the listtext to a c_r delimitered string of items
			this.ListTextBox.Text = listtext;

		}
		
		public SelectAddItemsEditor()
		{
			InitializeComponent();
			this.ListTextBox.Text = "";
		}

		[ComVisible(true)]
        public string ListText
		{
			get 
			{
				// Returns the raw text without splitting it, so the caller must separate the
				// lines.
				return this.ListTextBox.Text;
			}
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SelectListLabel = new System.Windows.Forms.Label();
			this.ListTextBox = new System.Windows.Forms.TextBox();
			this.OKButton = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// SelectListLabel
			// 
			this.SelectListLabel.Location = new System.Drawing.Point(8, 8);
			this.SelectListLabel.Name = "SelectListLabel";
			this.SelectListLabel.Size = new System.Drawing.Size(160, 16);
			this.SelectListLabel.TabIndex = 0;
			this.SelectListLabel.Text = "Enter the values (one per line):";
			// 
			// ListTextBox
			// 
			this.ListTextBox.Location = new System.Drawing.Point(8, 24);
			this.ListTextBox.Multiline = true;
			this.ListTextBox.Name = "ListTextBox";
			this.ListTextBox.Size = new System.Drawing.Size(160, 120);
			this.ListTextBox.TabIndex = 2;
			this.ListTextBox.Text = "";
			// 
			// OKButton
			// 
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OKButton.Location = new System.Drawing.Point(16, 152);
			this.OKButton.Name = "OKButton";
			this.OKButton.TabIndex = 3;
			this.OKButton.Text = "OK";
			// 
			// CancelBtn
			// 
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.CancelBtn.Location = new System.Drawing.Point(96, 152);
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.TabIndex = 4;
			this.CancelBtn.Text = "Cancel";
			// 
			// SelectAddItemsEditor
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size(178, 184);
			this.Controls.Add(this.CancelBtn);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.ListTextBox);
			this.Controls.Add(this.SelectListLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectAddItemsEditor";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Add List";
			this.ResumeLayout(false);

		}
		#endregion
	}
}
