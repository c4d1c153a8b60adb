using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Quaratia.Platform.Drawing;
using Quaratia.Platform.WindowlessControls;

namespace Quaratia.Platform.Win32.Controls
{
	/// <summary>
	/// The borderless top-level window a pop-up's content is shown in. With
	/// CloseOnOuterMouseClick it hides itself when it loses activation, unless a window
	/// opened from the pop-up (AddWindow) is still visible.
	/// </summary>
	internal class W32PopupContainer : Form
	{
		readonly bool _AllowsFocus;
		readonly List<WindowlessControl> _Windows = new List<WindowlessControl>();

		public W32PopupContainer(bool allowsFocus)
		{
			_AllowsFocus = allowsFocus;
			FormBorderStyle = FormBorderStyle.None;
			StartPosition = FormStartPosition.Manual;
			ShowInTaskbar = false;
			TopMost = true;
		}

		public bool CloseOnOuterMouseClick { get; set; }

		public WindowlessControlHost WindowlessControlHost { get; set; }

		protected override bool ShowWithoutActivation
		{
			get { return !_AllowsFocus; }
		}

		public void ShowPopup(AxPointF location)
		{
			Location = new System.Drawing.Point((int)location.X, (int)location.Y);
			Show();
		}

		public void HidePopup()
		{
			Hide();
		}

		public void AddWindow(WindowlessControl window)
		{
			_Windows.Add(window);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			base.OnDeactivate(e);
			_Windows.RemoveAll(w => !w.Visible);
			if (CloseOnOuterMouseClick && _Windows.Count == 0)
				Hide();
		}
	}
}
