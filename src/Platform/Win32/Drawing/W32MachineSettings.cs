/*
 * Reads the screen's horizontal DPI once, when the type is first used, and exposes it as a static
 * value that callers can overwrite.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Quaratia.Platform.Win32.Drawing
{
	internal class W32MachineSettings
	{
		private static float _ScreenDPI = 96f;
		
		static W32MachineSettings()
		{
			// A throwaway Button supplies the Graphics object from which DpiX is read, and both
			// are disposed straight away.
			Button button1 = new Button();
			System.Drawing.Graphics g = button1.CreateGraphics();
			_ScreenDPI = g.DpiX;
			g.Dispose();
			button1.Dispose();
		}

		public W32MachineSettings()
		{
		}

		[ComVisible(true)]
		public static float ScreenDPI
		{
			get
			{
				return _ScreenDPI;
			}
			set
			{
				if(_ScreenDPI != value)
				{
					_ScreenDPI = value;
				}
			}
		}
	}
}
