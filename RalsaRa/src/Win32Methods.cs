using System;
using System.Runtime.InteropServices;

namespace RalsaRa
{
	/// <summary>
	/// Declarations for coredll.dll, the Windows CE system library; the calls work only on that
	/// platform.
	/// </summary>
	internal class Win32Methods
	{
		public struct SYSTEMTIME
		{
			public ushort wYear;
			public ushort wMonth;
			public ushort wDayOfWeek;
			public ushort wDay;
			public ushort wHour;
			public ushort wMinute;
			public ushort wSecond;
			public ushort wMilliseconds;
		}

		/// <summary>
		/// The time calls below pass a FILETIME as one ref long: a 64-bit count of 100-nanosecond
		/// ticks since 1601.
		/// </summary>
		public struct FILETIME
		{
			public uint dwLowDateTime;
			public uint dwHighDateTime;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct WIN32_FIND_DATA
		{
			public uint dwFileAttributes;
			public FILETIME ftCreationTime;
			public FILETIME ftLastAccessTime;
			public FILETIME ftLastWriteTime;
			public uint nFileSizeHigh;
			public uint nFileSizeLow;
			/// <summary>
			/// Windows CE adds this object ID field, so the struct differs from desktop Windows.
			/// </summary>
			public uint dwOID;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string cFileName;
		}

		[DllImport("coredll.dll")]
		public static extern void GetLocalTime(ref SYSTEMTIME lpSystemTime);
		/// <summary>
		/// This call takes UTC, while GetLocalTime returns local time.
		/// </summary>
		[DllImport("coredll.dll")]
		public static extern bool SetSystemTime(ref SYSTEMTIME lpSystemTime);
		[DllImport("coredll.dll")]
		public static extern bool SystemTimeToFileTime(ref SYSTEMTIME lpSystemTime, ref long lpFileTime);
		[DllImport("coredll.dll")]
		public static extern bool FileTimeToLocalFileTime(ref long lpFileTime, ref long lpLocalFileTime);
		[DllImport("coredll.dll")]
		public static extern bool FileTimeToSystemTime(ref long lpFileTime, ref SYSTEMTIME lpSystemTime);
		[DllImport("coredll.dll", CharSet = CharSet.Unicode)]
		public static extern int FindFirstFile(string lpFileName, out WIN32_FIND_DATA lpFindFileData);
		[DllImport("coredll.dll")]
		public static extern bool FindClose(int hFindFile);
	}
}
