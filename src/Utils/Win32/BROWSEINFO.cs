/*
 * Declares a native settings record and the callback signature it carries. Fields keep declared
 * order with 8-byte packing; lpszTitle marshals as a platform string and lpfn as a native function
 * pointer, so the delegate must stay referenced while native code can call it.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace Utils.Win32
{
	internal delegate Int32 BFFCALLBACK(IntPtr hwnd, uint uMsg, IntPtr lParam, IntPtr lpData);

	//BROWSEINFO from MSDN (http://msdn.microsoft.com/library/default.asp?url=/library/en-us/shellcc/platform/shell/reference/structures/browseinfo.asp)
	[StructLayout(LayoutKind.Sequential, Pack = 8)]
	internal struct BROWSEINFO
	{
		[ComVisible(true)]
		public IntPtr hwndOwner;
		[ComVisible(true)]
		public IntPtr pidlRoot;
		[ComVisible(true)]
		public IntPtr pszDisplayName;
		[MarshalAs(UnmanagedType.LPTStr), ComVisible(true)]
		public string lpszTitle;
		[ComVisible(true)]
		public Int32 ulFlags;
		[MarshalAs(UnmanagedType.FunctionPtr), ComVisible(true)]
		public BFFCALLBACK lpfn;
		[ComVisible(true)]
		public IntPtr lParam;
		[ComVisible(true)]
		public Int32 iImage;
	}
}
