/*
 * Callback signature taking a code, a handle-sized value and a CWPSTRUCT by value.
 */
using System;

namespace Utils.Win32
{
	internal delegate Int32 HOOKPROC(int code, IntPtr wParam, CWPSTRUCT message);
}
