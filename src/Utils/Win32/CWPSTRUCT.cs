using System;

namespace Utils.Win32
{ 
	//CWPSTRUCT based on http://msdn2.microsoft.com/en-us/library/ms644978.aspx
	internal struct CWPSTRUCT
	{
		//LParam is first because that is how it appears to be in memory
		
		private IntPtr lParam;
		/// <summary>
		/// Declaration order is the marshaled layout, and reordering changes what each field reads.
		/// </summary>
		private IntPtr wParam;
		private Int32 message;
		private IntPtr hWnd;
	}
}
