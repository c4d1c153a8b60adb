/*
 * Receives the handles and numeric ids of a process and a thread from native code.
 */
using System;
using System.Runtime.InteropServices;

namespace Utils.Win32
{
	internal struct PROCESS_INFORMATION
	{
		[ComVisible(true)]
		public IntPtr hProcess;
		[ComVisible(true)]
		public IntPtr hThread;
		[ComVisible(true)]
		public Int32 dwProcessId;
		[ComVisible(true)]
		public Int32 dwThreadId;
	}
}
