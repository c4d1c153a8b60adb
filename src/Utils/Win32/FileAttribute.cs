/*
 * Flags enumeration of file attribute bits, each a distinct power of two so values combine with
 * bitwise OR; for example Hidden | System is 6, and masking tests single bits.
 */
using System;
using System.Runtime.InteropServices;

namespace Utils.Win32
{
	[Flags]
	internal enum FileAttribute : int
	{
		[ComVisible(true)]
		Readonly = 1,
		[ComVisible(true)]
		Hidden = 2,
		[ComVisible(true)]
		System = 4,
		[ComVisible(true)]
		Directory = 16,
		[ComVisible(true)]
		Archive = 32,
		[ComVisible(true)]
		Device = 64,
		[ComVisible(true)]
		Normal = 128,
		[ComVisible(true)]
		Temporary = 256,
		[ComVisible(true)]
		SparseFile = 512,
		[ComVisible(true)]
		ReparsePoint = 1024,
		[ComVisible(true)]
		Compressed = 2048,
		[ComVisible(true)]
		Offline = 4096,
		[ComVisible(true)]
		NotContentIndexed = 8192,
	}
}
