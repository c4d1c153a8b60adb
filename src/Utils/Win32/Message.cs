/*
 * Interop message record with a window handle, message id, two parameters, timestamp and a nested
 * X/Y point struct, kept in declared field order.
 */
using System;
using System.Runtime.InteropServices;

namespace Utils.Win32
{
	internal struct Message
	{
		[ComVisible(true)]
		public IntPtr Hwnd;
		[ComVisible(true)]
		public UInt32 Msg;
		[ComVisible(true)]
		public UInt32 WParam;
		[ComVisible(true)]
		public UInt32 LParam;
		[ComVisible(true)]
		public UInt32 Time;
		[ComVisible(true)]
		public PointType Point;

		[ComVisible(true)]
		public struct PointType
		{
			[ComVisible(true)]
			public Int32 X;
			[ComVisible(true)]
			public Int32 Y;
		}
	}
}
