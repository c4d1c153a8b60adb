/*
 * Each property converts the current System.Drawing system colour on every read, so a change of
 * the Windows colour scheme shows up at the next read.
 */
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

		public Quaratia.Platform.Drawing.AxColor GrayText
		{
			get { return PlatformConverter.ToAxColor(System.Drawing.SystemColors.GrayText); }
		}

		public Quaratia.Platform.Drawing.AxColor HighlightText
		{
			get { return PlatformConverter.ToAxColor(System.Drawing.SystemColors.HighlightText); }
		}
	}
}
