namespace Quaratia.Platform.Win32.Drawing
{
	/// <summary>
	/// The platform colours, read from the Windows system colours.
	/// </summary>
	internal class W32Colors : IPlatformColors
	{
		public Quaratia.Platform.Drawing.AxColor Control
		{
			get { return PlatformConverter.ToAxColor(System.Drawing.SystemColors.Control); }
		}
	}
}
