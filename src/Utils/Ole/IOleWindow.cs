// OleMessageFilter.cs

using System;
using System.Runtime.InteropServices;

namespace Utils.Ole
{
	/// <summary>
	/// ComImport with an IUnknown-only layout binds calls to vtable slots by declaration order, so
	/// GetWindow must stay before ContextSensitiveHelp.
	/// </summary>
	[
	ComImport(),
	Guid("00000114-0000-0000-C000-000000000046"),
	InterfaceType(ComInterfaceType.InterfaceIsIUnknown)
	]

	//IOleWindow from http://msdn2.microsoft.com/en-us/library/ms693108.aspx
	internal interface IOleWindow
	{
		[ComVisible(true)]
		void GetWindow(out IntPtr phwnd);
		[ComVisible(true)]
		void ContextSensitiveHelp(int fEnterMode);
	}
}
