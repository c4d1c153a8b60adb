using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Quaratia.Win32Wrapper
{
	#region Kernel32
	/// <summary>
	/// Platform-invoke declarations of kernel32 and the path helpers built on them.
	/// </summary>
	internal class Kernel32
	{
		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern IntPtr CreateFile(
			string lpFileName,
			EFileAccess dwDesiredAccess,
			EFileShare dwShareMode,
			IntPtr lpSecurityAttributes,
			ECreationDisposition dwCreationDisposition,
			EFileAttributes dwFlagsAndAttributes,
			IntPtr hTemplateFile);

		[DllImport("kernel32.dll", SetLastError = true)]
		public static extern bool CloseHandle(IntPtr hObject);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern int GetFileAttributes(string lpFileName);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool SetFileAttributes(string lpFileName, uint dwFileAttributes);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		public static extern bool SetEnvironmentVariable(string lpName, string lpValue);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern uint GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, uint cchBuffer);

		[DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
		private static extern uint GetLongPathName(string lpszShortPath, StringBuilder lpszLongPath, uint cchBuffer);

		/// <summary>
		/// The 8.3 form of an existing path; the path itself when it has none.
		/// </summary>
		public static string ToShortPathName(string pathName)
		{
			return ConvertPathName(pathName, GetShortPathName);
		}

		/// <summary>
		/// The long form of an existing path; the path itself when it can't be had.
		/// </summary>
		public static string ToLongPathName(string pathName)
		{
			return ConvertPathName(pathName, GetLongPathName);
		}

		private static string ConvertPathName(string pathName, Func<string, StringBuilder, uint, uint> convert)
		{
			StringBuilder buffer = new StringBuilder(260);
			uint length = convert(pathName, buffer, (uint)buffer.Capacity);
			if (length > buffer.Capacity)
			{
				buffer.Capacity = (int)length;
				length = convert(pathName, buffer, (uint)buffer.Capacity);
			}
			return length == 0 ? pathName : buffer.ToString();
		}

		private Kernel32()//cannot instantiate this class.
		{
		}
	}
	#endregion

	#region Gdi32
	internal class Gdi32
	{
		/// <summary>
		/// Returns the COLORREF (0x00BBGGRR) of the pixel, or CLR_INVALID outside the clip region.
		/// </summary>
		[DllImport("gdi32.dll")]
		public static extern uint GetPixel(IntPtr hdc, int nXPos, int nYPos);

		private Gdi32()//cannot instantiate this class.
		{
		}
	}
	#endregion

	[Flags]
	internal enum EFileAccess : uint
	{
		GenericRead = 0x80000000,
		GenericWrite = 0x40000000,
		GenericExecute = 0x20000000,
		GenericAll = 0x10000000,
	}

	[Flags]
	internal enum EFileShare : uint
	{
		None = 0x00000000,
		Read = 0x00000001,
		Write = 0x00000002,
		Delete = 0x00000004,
	}

	internal enum ECreationDisposition : uint
	{
		OpenExisting = 3,
	}

	[Flags]
	internal enum EFileAttributes : uint
	{
		NotContentIndexed = 0x00002000,
		BackupSemantics = 0x02000000,
	}
}
