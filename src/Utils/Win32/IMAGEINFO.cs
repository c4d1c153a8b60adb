/*
 * Interop record of two bitmap handles, two reserved integers and a RECT, laid out in declared
 * order.
 */
using System;
using System.Runtime.InteropServices;

namespace Utils.Win32
{
	internal struct IMAGEINFO
	{
		[ComVisible(true)]
		public IntPtr hbmImage;
		[ComVisible(true)]
		public IntPtr hbmMask;
		[ComVisible(true)]
		public Int32 unused1;
		[ComVisible(true)]
		public Int32 unused2;
		[ComVisible(true)]
		public RECT rect;
	}
}
