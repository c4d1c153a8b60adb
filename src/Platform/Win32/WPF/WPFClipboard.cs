namespace Quaratia.Platform.Win32.WPF
{
	/// <summary>
	/// The system clipboard through WPF.
	/// </summary>
	class WPFClipboard : IClipboard
	{
		public IDataObjectProvider GetDataObject()
		{
			return new WPFDataObjectProvider(System.Windows.Clipboard.GetDataObject());
		}

		/// <summary>
		/// The data stays on the clipboard after the application exits.
		/// </summary>
		public void SetDataObject(AxDataObject data)
		{
			System.Windows.Clipboard.SetDataObject(data.ToWPFDataObject(), true);
		}
	}
}
