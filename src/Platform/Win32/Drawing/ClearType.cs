using Quaratia.Win32Wrapper;

namespace Quaratia.Platform.Win32.Drawing
{
	/// <summary>
	/// The system's font smoothing. Changes last for the session only; they are neither saved
	/// nor broadcast.
	/// </summary>
	internal static class ClearType
	{
		/// <summary>
		/// True when fonts are smoothed and the smoothing is ClearType.
		/// </summary>
		public static bool IsEnabled
		{
			get
			{
				int smoothing = 0;
				User32.SystemParametersInfo((uint)SPIActions.SPI_GETFONTSMOOTHING, 0, ref smoothing, 0);
				if (smoothing == 0)
					return false;
				int type = 0;
				User32.SystemParametersInfo((uint)SPIActions.SPI_GETFONTSMOOTHINGTYPE, 0, ref type, 0);
				return type == (int)SPIFontSmoothingValues.FE_FONTSMOOTHINGCLEARTYPE;
			}
		}

		public static void DisableAllSmoothing()
		{
			int unused = 0;
			User32.SystemParametersInfo((uint)SPIActions.SPI_SETFONTSMOOTHING, 0, ref unused, 0);
		}

		/// <summary>
		/// Turns smoothing on, as ClearType.
		/// </summary>
		public static void EnableAllSmoothing()
		{
			int unused = 0;
			User32.SystemParametersInfo((uint)SPIActions.SPI_SETFONTSMOOTHING, 1, ref unused, 0);
			User32.SystemParametersInfo((uint)SPIActions.SPI_SETFONTSMOOTHINGTYPE, 0, (System.IntPtr)(int)SPIFontSmoothingValues.FE_FONTSMOOTHINGCLEARTYPE, 0);
		}
	}
}
