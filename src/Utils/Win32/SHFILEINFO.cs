/*
 * Native file-information record whose two strings are inline fixed buffers of 260 and 80
 * characters, so longer text is truncated when marshaled.
 */
using System;
using System.Runtime.InteropServices;

namespace Utils.Win32
{
	internal struct SHFILEINFO
	{
		[ComVisible(true)]
		public IntPtr hIcon;
		[ComVisible(true)]
		public IntPtr iIcon;
		[ComVisible(true)]
		public UInt32 dwAttributes;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260), ComVisible(true)]
		public string szDisplayName;
		[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80), ComVisible(true)]
		public string szTypeName;
	}
}
