/*
 * Holds a Windows message for interop: target window, message id, its two parameters, time and
 * cursor point, laid out in declared field order.
 */
using System;
using System.Runtime.InteropServices;

//tagMSG from http://msdn2.microsoft.com/en-us/library/ms693178.aspx
namespace Utils.Ole {
	internal struct tagMSG
	{
		[ComVisible(true)]
		public IntPtr hwnd;
		[ComVisible(true)]
		public UInt32 message;
		[ComVisible(true)]
		public UInt32 wParam;
		[ComVisible(true)]
		public Int32 lParam;
		[ComVisible(true)]
		public UInt32 time;
		[ComVisible(true)]
		public mshtml.tagPOINT pt;
	}
}
