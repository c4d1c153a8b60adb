/*
 * Declares a COM memory allocator interface bound by its GUID; PreserveSig makes each method
 * return its native result directly, so callers get raw pointers and counts instead of
 * HRESULT-based exceptions.
 */
using System;
using System.Runtime.InteropServices;

namespace Utils.Win32
{
	[
	Guid("00000002-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]
	internal interface IMalloc
	{
		[PreserveSig, ComVisible(true)]
		IntPtr Alloc([In] int cb);
		[PreserveSig, ComVisible(true)]
		IntPtr Realloc([In] IntPtr pv, [In] int cb);
		[PreserveSig, ComVisible(true)]
		void Free([In] IntPtr pv);
		[PreserveSig, ComVisible(true)]
		int GetSize([In] IntPtr pv);
		[PreserveSig, ComVisible(true)]
		int DidAlloc(IntPtr pv);
		[PreserveSig, ComVisible(true)]
		void HeapMinimize();
	}
}
