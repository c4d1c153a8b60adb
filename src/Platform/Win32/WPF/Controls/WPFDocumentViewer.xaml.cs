using System;
using System.Windows.Controls;
using System.Windows;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.WPF.Controls
{
	/// <summary>
	/// Interaction logic for WPFDocumentViewer.xaml
	/// </summary>
	internal partial class WPFDocumentViewer : DocumentViewer
	{
		/// <summary>
		/// Occurs when the Print command is issued.
		/// </summary>
		public event EventHandler PrintRequested;

		private void OnPrintRequested(EventArgs e)
		{
			if (PrintRequested != null)
			{
				PrintRequested(this, e);
			}
		}

		/// <summary>
		/// The base is not called. Print is turned into the PrintRequested event, and the viewer
		/// never prints by itself.
		/// </summary>
		protected override void OnPrintCommand()
		{
			OnPrintRequested(EventArgs.Empty);
		}

		public WPFDocumentViewer()
		{
			this.InitializeComponent();
		}
	}
}
