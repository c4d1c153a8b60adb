using System;
using System.Drawing;
using System.Windows.Forms;

namespace Quaratia.Legacy.Version3_1.Editors
{
	/// <summary>
	/// The in-place text editor. FillColor and HorizontalAlignment take the object's own values,
	/// and Capabilities says which style settings the object allows.
	/// </summary>
	internal class ControlledTextBox : TextBox
	{
		private StringAlignment _HorizontalAlignment = StringAlignment.Near;

		public event EventHandler HorizontalAlignmentChanged;

		public TextEditCapabilities Capabilities { get; set; }

		private Color _FillColor = SystemColors.Window;

		/// <summary>
		/// A text box cannot show a see-through background, so a transparent fill shows as the
		/// window colour.
		/// </summary>
		public Color FillColor
		{
			get { return _FillColor; }
			set
			{
				_FillColor = value;
				BackColor = value.A == 255 ? value : SystemColors.Window;
			}
		}

		public StringAlignment HorizontalAlignment
		{
			get { return _HorizontalAlignment; }
			set
			{
				if (_HorizontalAlignment != value)
				{
					_HorizontalAlignment = value;
					TextAlign = value == StringAlignment.Near ? System.Windows.Forms.HorizontalAlignment.Left
						: value == StringAlignment.Center ? System.Windows.Forms.HorizontalAlignment.Center : System.Windows.Forms.HorizontalAlignment.Right;
					if (HorizontalAlignmentChanged != null)
						HorizontalAlignmentChanged(this, EventArgs.Empty);
				}
			}
		}
	}
}
