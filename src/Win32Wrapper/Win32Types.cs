using System;
using System.Runtime.InteropServices;
using RECT = Utils.Win32.RECT;

namespace Quaratia.Win32Wrapper
{
	/// <summary>
	/// Window message numbers; the control messages are offsets from USER.
	/// </summary>
	internal class WM
	{
		public const int USER = 0x0400;

		private WM()//cannot instantiate this class.
		{
		}
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct POINT
	{
		public Int32 x;
		public Int32 y;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct SIZE
	{
		public Int32 cx;
		public Int32 cy;
	}

	[StructLayout(LayoutKind.Sequential)]
	internal struct PAINTSTRUCT
	{
		public IntPtr hdc;
		public bool fErase;
		public RECT rcPaint;
		public bool fRestore;
		public bool fIncUpdate;
		[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
		public byte[] rgbReserved;
	}

	/// <summary>
	/// The MARGINS of the theme functions.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	internal struct XPMARGINS
	{
		public Int32 cxLeftWidth;
		public Int32 cxRightWidth;
		public Int32 cyTopHeight;
		public Int32 cyBottomHeight;
	}

	/// <summary>
	/// The kind of hook SetWindowsHookEx installs.
	/// </summary>
	internal enum HookType : int
	{
	}
}
