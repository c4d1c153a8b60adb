/*
 * Rectangle as four signed edge coordinates; width is right minus left, height is bottom minus
 * top.
 */
using System;
using System.Runtime.InteropServices;

namespace Utils.Win32
{
	internal struct RECT
	{
		[ComVisible(true)]
		public Int32 left;
		[ComVisible(true)]
		public Int32 top;
		[ComVisible(true)]
		public Int32 right;
		[ComVisible(true)]
		public Int32 bottom;
	}
}
