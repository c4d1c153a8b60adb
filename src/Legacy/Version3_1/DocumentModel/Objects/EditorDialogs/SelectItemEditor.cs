/*
 * Shows a small fixed-border dialog for editing one item string, with a label, a text box, and OK
 * and Cancel buttons that close it through their DialogResult values. NameValue and the text box
 * mirror each other: the TextChanged handler copies typed text into NameValue, and setting
 * NameValue writes the box. Callers set it before showing the dialog and read it after it closes.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Quaratia.Legacy.Version3_1.DocumentModel.DiagramEditor;

namespace Quaratia.Legacy.Version3_1.DocumentModel.Objects.EditorDialogs
{
	internal class SelectItemEditor : Form
	{
		#region Dialog Contents
		#region Values...

		private string _NameValue;

		#endregion

		#region Controls...

		private System.Windows.Forms.TextBox NameTextBox;
		private System.Windows.Forms.Label NameLabel;
		private System.Windows.Forms.Button OKButton;
		private System.Windows.Forms.Button cancelButton;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion
		#endregion

		#region Constructors

        /// <summary>
        /// NameValue's setter writes NameTextBox, so the property can only be set after
        /// InitializeComponent has created the controls.
        /// </summary>
        public SelectItemEditor() : base()
		{
			InitializeComponent();
		}

		#endregion
		#region Clean-up
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.NameTextBox = new System.Windows.Forms.TextBox();
			this.NameLabel = new System.Windows.Forms.Label();
			this.OKButton = new System.Windows.Forms.Button();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// NameTextBox
			// 
			this.NameTextBox.Location = new System.Drawing.Point(56, 8);
			this.NameTextBox.Name = "NameTextBox";
			this.NameTextBox.Size = new System.Drawing.Size(152, 20);
			this.NameTextBox.TabIndex = 0;
			this.NameTextBox.Text = "";
			this.NameTextBox.TextChanged += new System.EventHandler(this.NameTextBox_TextChanged);
			// 
			// NameLabel
			// 
			this.NameLabel.Location = new System.Drawing.Point(8, 8);
			this.NameLabel.Name = "NameLabel";
			this.NameLabel.Size = new System.Drawing.Size(48, 23);
			this.NameLabel.TabIndex = 1;
			this.NameLabel.Text = "Item";
			this.NameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// OKButton
			// 
			this.OKButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.OKButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.OKButton.Location = new System.Drawing.Point(56, 40);
			this.OKButton.Name = "OKButton";
			this.OKButton.Size = new System.Drawing.Size(72, 23);
			this.OKButton.TabIndex = 2;
			this.OKButton.Text = "OK";
			this.OKButton.Click += new System.EventHandler(this.OKButton_Click);
			// 
			// cancelButton
			// 
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(136, 40);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 3;
			this.cancelButton.Text = "Cancel";
			// 
			// SelectItemEditor
			// 
			this.AcceptButton = this.OKButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(218, 72);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.OKButton);
			this.Controls.Add(this.NameLabel);
			this.Controls.Add(this.NameTextBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "SelectItemEditor";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Item Dialog";
			this.ResumeLayout(false);

		}
		#endregion

		#region General Control Events...

		private void NameTextBox_TextChanged(object sender, System.EventArgs e)
		{
			// Runs on every edit, so NameValue already holds the typed text however the dialog
			// closes: OK, Enter, Cancel or Escape.
			this.NameValue = this.NameTextBox.Text;
		}

		private void OKButton_Click(object sender, System.EventArgs e)
		{

		}

		#endregion

		#region Public Properties...

		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
        public string NameValue
		{
			get { return _NameValue; }
			set
			{
				_NameValue = value;
				NameTextBox.Text = _NameValue;
			}
		}

		#endregion
	}
}
