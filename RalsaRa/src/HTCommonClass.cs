/*
 * Provides the shared helper layer of a Windows CE program. It declares P/Invoke calls for the
 * IME, windows, sound, registry flushing and logging, and offers typed getters and setters over
 * values in an HKLM settings key and a separate menu key. It also supplies folder paths for
 * request, answer and script files and turns request and answer script files into HTML tables.
 * Each registry helper opens a key, reads or writes one value and closes it, and swallows failures
 * so that a getter returns its default. Request files named <number>_<id>.req and answer files
 * named <number>_<id>.ans tie the listing, lookup, deletion and HTML methods together by file
 * name.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using System.IO;
using System.Collections;
using Calib.SystemLibNet;
using System.Diagnostics;



namespace RalsaRa
{
	/// <summary>
	/// Apart from one cached flag, instances hold no state, and every registry-backed setting is
	/// read again on each call.
	/// </summary>
	internal class HTCommonClass
	{



		/// <summary>
		/// These are the predefined Win32 root-key handle values for classes root, current user,
		/// local machine and users, and only FlashAllRegistory uses them, passing each to
		/// RegFlushKey.
		/// </summary>
		static UIntPtr HKCR=new UIntPtr(0x80000000);
		static UIntPtr HKCU=new UIntPtr(0x80000001);
		static UIntPtr HKLM=new UIntPtr(0x80000002);
		static UIntPtr HKU=new UIntPtr(0x80000003);

		/// <summary>
		/// Callers OR these PlaySound flag bits together and cast the result to int. SND_SYNC is
		/// zero, so SND_SYNC | SND_FILENAME equals SND_FILENAME alone, and synchronous playback
		/// just means SND_ASYNC is absent.
		/// </summary>
		public enum PlaySoundFlags
		{
			SND_SYNC = 0x0000, /* play synchronously (default) */
			SND_ASYNC = 0x0001, /* play asynchronously 非同期 */
			SND_NODEFAULT = 0x0002, /* silence not default, if sound not found 同じ音が鳴ってたら無視*/
			SND_MEMORY = 0x0004, /* pszSound points to a memory file */
			SND_LOOP = 0x0008, /* loop the sound until next sndPlaySound */ //Windows firstly Reading!
			SND_NOSTOP = 0x0010, /* don't stop any currently playing sound *///Windows firstly Reading!
			SND_NOWAIT = 0x00002000, /* don't wait if the driver is busy （Windows CE 5.0以降） */
			SND_ALIAS = 0x00010000, /* name is a registry alias （Windows CE 5.0以降） */
			SND_ALIAS_ID = 0x00110000, /* alias is a predefined ID *///Windows firstly Reading!
			SND_FILENAME = 0x00020000, /* name is file name */
			SND_RESOURCE = 0x00040004, /* name is resource name or atom */
		}

		/// <summary>
		/// GetPlatform returns one of these values, and only IsWindowsMobile acts on the result,
		/// checking for PocketPC.
		/// </summary>
		private enum Platform
		{
			PocketPC,
			WindowsCE,
			Smartphone,
			Win32NT,
			Win32S,
			Win32Windows,
			Unknown
		}

		[DllImport("coredll.dll")]
		public static extern IntPtr ImmGetContext(IntPtr hWnd);

		[DllImport("coredll.dll", SetLastError = true)]
		static extern int ImmSetConversionStatus (IntPtr hIMC, UInt32 fdwConversion, UInt32 fdwSentence); 
        
		[DllImport("CoreDll.DLL")]
		static extern int ImmSetOpenStatus(IntPtr hMMC, int fOpen);

		[DllImport("coredll.dll")]
		static extern bool ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

		[DllImport("coredll.dll")]
        public static extern int RegFlushKey( UIntPtr hKey);


		/// <summary>
		/// This binds the PlaySound export under the managed name WCE_PlaySound, and both callers
		/// in this class discard its int result.
		/// </summary>
		[DllImport("CoreDll.DLL", EntryPoint = "PlaySound", SetLastError = true)]
		static extern int WCE_PlaySound(string szSound, IntPtr hMod, int flags);

		        //Encryption

		[DllImport("ValvaDor.dll", SetLastError = true)]
		public static extern void GetMD5ChecksumFromString(string lpszString,StringBuilder lpszOutString);


		//MoLOG
		[DllImport("MoLog.dll", SetLastError = true)]
		public static extern void MoLogSetBaseInfo(string host,string term,string user,int group);
		[DllImport("MoLog.dll", SetLastError = true)]
		public static extern void MoLogMessage(int EventId,int LogAttr,string src, string JobName, string Message,IntPtr info);
		
		/// <summary>
		/// These are event codes for MoLogOutput's uEvent parameter: 0 for plain information and
		/// the distinct bits 1, 2, 4 and 8 for the others.
		/// </summary>
		public const int MOLOG_EVENT_INFO = 0;
		public const int MOLOG_EVENT_START = 1;
		public const int MOLOG_EVENT_END = 2;
		public const int MOLOG_EVENT_ABORT = 4;
		public const int MOLOG_EVENT_MESSAGE = 8;

		/// <summary>
		/// Each attribute code is the character's own code, so 'I' is 73 and MoLogMessage receives
		/// a letter as an int.
		/// </summary>
		public const int MOLOG_ATTR_INFO	=	'I';
		public const int MOLOG_ATTR_WARN	=	'W';
		public const int MOLOG_ATTR_ERROR	=	'E';
		public const int MOLOG_ATTR_SUCCESS	=	'S';
		public const int MOLOG_ATTR_FAIL	=	'F';

		/// <summary>
		/// NATIVE and JAPANESE share the value 1; DisableIME uses ROMAN together with SMODE_NONE.
		/// </summary>
		public const int IME_CMODE_ALPHANUMERIC             = 0x0000;
		public const int IME_CMODE_NATIVE                   = 0x0001;
		public const int IME_CMODE_JAPANESE                 = 0x0001;
		public const int IME_CMODE_FULLSHAPE                = 0x0008;
		public const int IME_SMODE_NONE                     = 0x0000;
		public const int IME_CMODE_ROMAN                    = 0x0010;
		/// <summary>
		/// 0x4000 サイズ/位置変更機能を非同期に行う
		/// </summary>
		public const int SWP_ASYNCWINDOWPOS = 0x4000;
		/// <summary>
		/// 0x2000 子ウィンドウを含め隠されているウィンドウを表す（HIDE）
		/// </summary>
		public const int SWP_DEFERERASE = 0x2000;
		/// <summary>
		/// 0x20 ウィンドウサイズが変更された場合、その旨を知らせる WM_NCCALCSIZE
		/// メッセージをウィンドウに送ります。このフラグをセットしない場合 SWP_NOSIZE
		/// は無効になります。
		/// </summary>
		public const int SWP_DRAWFRAME = 0x20;
		/// <summary>
		/// 0x20 フレームを変える。NCCALCSIZEを呼出す
		/// </summary>
		public const int SWP_FRAMECHANGED = 0x20;
		/// <summary>
		/// 0x80 ウィンドウを非表示にする
		/// </summary>
		public const int SWP_HIDEWINDOW = 0x80;
		/// <summary>
		/// 0x10
		/// ウィンドウを非アクティブにし、フォアグラウンドのウィンドウを維持します。
		/// </summary>
		public const int SWP_NOACTIVATE = 0x10;
		/// <summary>
		/// 0x100 クライアント領域をコピーしない
		/// </summary>
		public const int SWP_NOCOPYBITS = 0x100;
		/// <summary>
		/// 0x2 0x0002 現在の位置を変更しない
		/// </summary>
		public const int SWP_NOMOVE = 0x0002;
		/// <summary>
		/// 0x200 	0x0200 ウィンドウの Z オーダーを親ウィンドウの先頭に移動する
		/// </summary>
		public const int SWP_NOOWNERZORDER = 0x200;
		/// <summary>
		/// 0x0008
		/// クライアント領域の再描画を防止します。この影響は _region を実行したのと同じです。
		/// ビット SWP_FRAMECHANGED がセットされている場合、 _frame ビットが影響を
		/// 受けている時に、 それらは適応されませんので、この停止がしぶとくなりす
		/// ぎる原因になっています。 
		/// </summary>
		public const int SWP_NOREDRAW = 0x0008;
		/// <summary>
		/// 0x200 SWP_NOOWNERZORDERと同じ
		/// </summary>
		public const int SWP_NOREPOSITION = 0x0200;
		/// <summary>
		/// 0x400 ウィンドウメッセージを送りません
		/// </summary>
		public const int SWP_NOSENDCHANGING = 0x400;
		/// <summary>
		/// 0x1 0x0001 現在のサイズを変更しない
		/// </summary>
		public const int SWP_NOSIZE = 0x0001;
		/// <summary>
		/// 0x4 0x0004 現在の Z オーダーを変更しない
		/// </summary>
		public const int SWP_NOZORDER = 0x0004;
		/// <summary>
		/// 0x40 ウィンドウを表示する
		/// </summary>
		public const int SWP_SHOWWINDOW = 0x40;
		/// <summary>
		/// 可視化
		/// </summary>
		public const int SW_SHOW = 1;
		/// <summary>
		/// 不可視化
		/// </summary>
		public const int SW_HIDE = 0;
		/// <summary>
		/// ウィンドウをオーナー及び他のウィンドウの上に置く
		/// </summary>
		public const int HWND_TOP = 0;
		/// <summary>
		/// ウィンドウをすべての非最前面ウィンドウの後ろに置く
		/// </summary>
		public const int HWND_BOTTOM = 1;
		/// <summary>
		/// トップレベルウィンドウの順序上の位置を、オーナーにかかわらず、すべ
		/// てのトップレベルウィンドウの上に置く。このフラグは HWND_TOP と同じ
		/// 効果ですが、すべてのトップレベルウィンドウの前に置く点が異なります。
		/// 例: setWindowPos(hWnd,HWND_TOPMOST,0,0,0,0, SWP_NOMOVE | SWP_NOSIZE );
		/// </summary>
		public const int HWND_TOPMOST = -1;
		/// <summary>
		/// ウィンドウを唯一の非最前面ウィンドウの前に置く。この結果、活動状態の
		/// ウィンドウは非最前面ウィンドウの前に置かれます。このウィンドウがすで
		/// に非最前面ウィンドウであるならば、このフラグは何も効果を与えません。
		/// 例: SetWindowPos(hWnd,HWND_NOTOPMOST,0,0,0,0,SWP_NOMOVE | SWP_NOSIZE );
		/// </summary>
		public const int HWND_NOTOPMOST = -2;

		/// <summary>
		/// This is the per-instance cache behind IsFelica424Disable. bAlreadyRead becomes true only
		/// after a successful registry read, and nFelica424Disable then keeps that value for the
		/// life of the object, so later registry changes are not seen through the same instance.
		/// </summary>
		private bool bAlreadyRead = false;
		private int nFelica424Disable = 0;

		[DllImport("coredll.dll")]
		private static extern void GetLocalTime(ref SYSTEMTIME lpSystemTime);
		[DllImport("Coredll.dll")]
		private static extern bool SystemParametersInfo(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);
		/// <summary>
		/// CheckWinCEPlatform passes this action code to SystemParametersInfo to fetch the
		/// platform-type string into its buffer.
		/// </summary>
		private static uint SPI_GETPLATFORMTYPE = 257;

		/// <summary>
		/// The explicit FindWindowW entry point makes the strings marshal as UTF-16, and a null
		/// argument matches any value, which HideSipIcon relies on for the window title.
		/// </summary>
		[DllImport("coredll.dll", EntryPoint = "FindWindowW", SetLastError = true)]
		public static extern IntPtr FindWindowCE( string lpClassName, string lpWindowName );

		/// <summary>
		/// Callers cast HWND_TOP or HWND_BOTTOM to IntPtr for hWndInsertAfter and OR the SWP_
		/// constants into uFlags.
		/// </summary>
		[DllImport("coredll.dll", SetLastError = true)]
		public static extern bool SetWindowPos(
			IntPtr hWnd,
			// 順序付けハンドル
			IntPtr hWndInsertAfter,
			// 水平位置
			int x,
			// 垂直位置
			int y,
			// 幅
			int cx,
			// 高さ
			int cy,
			// ウィンドウ位置フラグ
			uint uFlags );
		private struct SYSTEMTIME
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
		/// Maps Environment.OSVersion.Platform onto the local enum. Any PlatformID not listed here
		/// stays Unknown, and WinCE is refined further by CheckWinCEPlatform.
		/// </summary>
		private static Platform GetPlatform ()
		{
			Platform ret = Platform.Unknown;
			switch ( Environment.OSVersion.Platform )
			{
				case PlatformID.Win32NT:
					ret = Platform.Win32NT;
					break;
				case PlatformID.Win32S:
					ret = Platform.Win32S;
					break;
				case PlatformID.Win32Windows:
					ret = Platform.Win32Windows;
					break;
				case PlatformID.WinCE:
					ret = CheckWinCEPlatform ();
					break;
			}
			return ret;
		}

		/// <summary>
		/// Starts from WindowsCE and changes only on an exact, case-sensitive match of "PocketPC"
		/// or "SmartPhone". Any other text, including an empty buffer when the call fails, leaves
		/// WindowsCE, since the bool result of SystemParametersInfo is not checked.
		/// </summary>
		private static Platform CheckWinCEPlatform ()
		{
			Platform ret = Platform.WindowsCE;
			// The same 200 is passed as uiParam, so the call knows the buffer's capacity.
			StringBuilder sbPlatform = new StringBuilder ( 200 );
			SystemParametersInfo ( SPI_GETPLATFORMTYPE, 200, sbPlatform, 0 );
			string strPlatform = sbPlatform.ToString ();
			switch ( strPlatform )
			{
				case "PocketPC":
					ret = Platform.PocketPC;
					break;
				case "SmartPhone":
					ret = Platform.Smartphone;
					break;
			}
			return ret;
		}
		private static void DebugTxt(int x, int y, string str)
		{
		}

		/// <summary>
		/// Turns the window's IME off in four steps: get the input context, switch the conversion
		/// mode to roman with no sentence mode, close the IME, then release the context. Release
		/// must come last because the handle is no longer valid after it, and none of the native
		/// results are checked.
		/// </summary>
		public void DisableIME(IntPtr hWnd)
		{
			IntPtr hIime = default(IntPtr);
			//IME End
			hIime = ImmGetContext(hWnd);
			
			ImmSetConversionStatus(hIime, IME_CMODE_ROMAN, IME_SMODE_NONE);

			ImmSetOpenStatus(hIime, 0);
			ImmReleaseContext(hWnd, hIime);
		}

		/// <summary>
		/// Only the PocketPC platform type returns true; Smartphone and plain Windows CE both
		/// return false.
		/// </summary>
		public bool IsWindowsMobile ()
		{
			if ( GetPlatform () == Platform.PocketPC )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Flushes each of the four root keys in turn so that pending registry writes are
		/// committed; the return codes are ignored.
		/// </summary>
		public void FlashAllRegistory ()
		{
			RegFlushKey(HKCR);
			RegFlushKey(HKCU);
			RegFlushKey(HKLM);
			RegFlushKey(HKU);

		}

		/// <summary>
		/// Hides the MS_SIPBUTTON window and the SipBackDropWndClass window when each exists by
		/// sending it to the bottom of the z-order with SWP_HIDEWINDOW. The second call also passes
		/// SWP_NOMOVE and SWP_NOSIZE so its zero coordinates are ignored; the first call passes
		/// only the hide flag.
		/// </summary>
		public void HideSipIcon ()
		{
			IntPtr hWnd = FindWindowCE ( "MS_SIPBUTTON", "MS_SIPBUTTON" );
			if ( hWnd != IntPtr.Zero )
			{
				SetWindowPos ( hWnd, (IntPtr)HWND_BOTTOM, 0, 0, 0, 0, 
					HTCommonClass.SWP_HIDEWINDOW);
			}
			IntPtr hWnd2 = FindWindowCE ( "SipBackDropWndClass", null );
			if ( hWnd2 != IntPtr.Zero )
			{
				SetWindowPos ( hWnd2, (IntPtr)HWND_BOTTOM, 0, 0, 0, 0, 
					HTCommonClass.SWP_HIDEWINDOW | HTCommonClass.SWP_NOMOVE |
					HTCommonClass.SWP_NOSIZE );
			}
		}
		public const int SCAN_TYPE_OK = 0;
		public const int SCAN_TYPE_TIMEOUT = 1;
		public const int SCAN_TYPE_ERROR = 2;

		//    MoLOG出力関数
		//							  ↑uEvent 1=Start 2=End  0=Info
		//									  ↓uAttr I=情報 S=SUCCESS W=WARN E=ERROR  F=FAIL 小文字でも大丈夫
		public void MoLogOutput( int uEvent, int uAttr, string job, string strLoginUserName , string strTxt, int x, int y)
		{
			// The message is the text, a space, x in decimal, then y in hex inside parentheses, so
			// strTxt "Read" with x 10 and y 255 gives "Read 10(0xFF)". The capacity of 500 is only
			// a starting size, and longer text still fits.
			StringBuilder sb = new StringBuilder(500);
			sb.Append(strTxt);
			sb.Append(" ");
			sb.Append(x.ToString());
			sb.Append("(0x");
			sb.Append(y.ToString("X"));
			sb.Append(")");


			// Base info is set on every call, ahead of the message, with an empty host and
			// terminal, group 0 and the given user name.
			MoLogSetBaseInfo("", "", strLoginUserName, 0);

			// The source is fixed to "ActiveSecurity", and IntPtr.Zero means no extra info block
			// is passed.
			MoLogMessage(uEvent, uAttr, "ActiveSecurity",job, sb.ToString(), IntPtr.Zero);
		}




		/// <summary>
		/// Formats the time that Win32Methods.GetLocalTime fills in as year/MM/dd HH:mm:ss, padding
		/// every field except the year to two digits, so month 3 becomes 03. SetLogoffTime stores
		/// this string and GetLogoffTime splits it back on '/', ' ' and ':', so the two must keep
		/// the same layout.
		/// </summary>
		public string GetLocalTime()
		{
			Win32Methods.SYSTEMTIME IpST = new Win32Methods.SYSTEMTIME();
			Win32Methods.GetLocalTime(ref IpST);

			string str;
			str = IpST.wYear.ToString() + "/" + IpST.wMonth.ToString("00")+ "/" + IpST.wDay.ToString("00");
			str = str + " " +  IpST.wHour.ToString("00")+ ":" + IpST.wMinute.ToString("00")+ ":" + IpST.wSecond.ToString("00");
			return str;
		}
		/// <summary>
		/// Uses the same layout as GetLocalTime() but takes a supplied DateTime; its milliseconds
		/// and Kind are ignored.
		/// </summary>
		public string GetTimeString(DateTime dt)
		{
			return dt.Year.ToString() + "/" +
				dt.Month.ToString("00")+ "/" +
				dt.Day.ToString("00")+ " " +
				dt.Hour.ToString("00")+ ":" +
				dt.Minute.ToString("00")+ ":" + 
				dt.Second.ToString("00");
		}
		/// <summary>
		/// Copies dt's fields into a SYSTEMTIME and runs it through SystemTimeToFileTime,
		/// FileTimeToLocalFileTime and FileTimeToSystemTime in that order, so the result is the
		/// local-time equivalent produced by that conversion. dt.Kind is ignored, milliseconds are
		/// never set, and the returned DateTime is built to whole seconds.
		/// </summary>
		public DateTime ConvertToLocalTime(DateTime dt)
		{
			Win32Methods.SYSTEMTIME IpST = new Win32Methods.SYSTEMTIME();
			IpST.wYear = (ushort)dt.Year;
			IpST.wMonth = (ushort)dt.Month;
			IpST.wDay = (ushort)dt.Day;
			IpST.wHour = (ushort)dt.Hour;
			IpST.wMinute = (ushort)dt.Minute;
			IpST.wSecond = (ushort)dt.Second;
			Int64 FTime =0;
			Int64 FTimeUTCToLocal = 0;
			Win32Methods.SystemTimeToFileTime(ref IpST, ref FTime);
			Win32Methods.FileTimeToLocalFileTime(ref FTime, ref FTimeUTCToLocal);
			Win32Methods.FileTimeToSystemTime(ref FTimeUTCToLocal, ref IpST);
			DateTime ret = new DateTime(IpST.wYear, IpST.wMonth,IpST.wDay, IpST.wHour, IpST.wMinute, IpST.wSecond);
			return ret;
		}

		/// <summary>
		/// Returns the current culture name, such as "ja-JP", which is the same string
		/// SetCultureInfo stores.
		/// </summary>
		public string GetCultureInfo()
		{
			return System.Globalization.CultureInfo.CurrentCulture.Name;
		}
		/// <summary>
		/// Stores the current culture name as CultureInfo in the menu key, creating the key if it
		/// is absent; any failure is swallowed.
		/// </summary>
		public void SetCultureInfo()
		{
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveMenu");
				RRegKey.SetValue("CultureInfo", System.Globalization.CultureInfo.CurrentCulture.Name,RegistryValueKind.String);
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// The key is opened with CreateSubKey, so a read also creates it when it is missing.
		/// GetValue's default of 0 covers an absent value, and a non-integer stored value makes the
		/// cast throw, which also returns 0.
		/// </summary>
		public int GetDispLang()
		{
			int nRet = 0;
			try
			{
				RegistryKey RRegKey;
				
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveMenu");
				nRet = (int)RRegKey.GetValue("DispLang",0);
				RRegKey.Close();
			}
			catch
			{}

			return nRet;
		}
		/// <summary>
		/// No value kind is given, so the int is stored as a DWORD by the registry API's type
		/// inference.
		/// </summary>
		public void SetDispLang(int nValue)
		{
			try
			{
				RegistryKey RRegKey;
				
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveMenu");
				RRegKey.SetValue("DispLang", nValue);
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Returns the text between the first '&lt;' and the first '&gt;' when the '&gt;' comes
		/// after the '&lt;', so "Name &lt;abc&gt;" gives "abc". With no '&lt;', no '&gt;', a '&gt;'
		/// before the '&lt;', or an empty pair "&lt;&gt;" (nEnd equals nStart), the header comes
		/// back unchanged; a null header throws.
		/// </summary>
		public string GetTelNumberFromHeadder(string strHeadder)
		{
			if((strHeadder.IndexOf("<")>=0))
			{
				int nStart =strHeadder.IndexOf("<") + 1 ;
				int nEnd = strHeadder.IndexOf(">");

				if(nEnd>nStart)
				{
					return strHeadder.Substring(nStart, nEnd-nStart );
				}
			}
			return strHeadder;
		}
		
		
		
		/// <summary>
		/// Sets the pattern for the boolean getters below: open the settings key read-only, cast
		/// the value to int and treat anything above 0 as true. A missing key makes OpenSubKey
		/// return null so the next call throws, and a missing or non-DWORD value makes the cast
		/// throw. Both are caught, leaving 0, so the answer is false.
		/// </summary>
		public bool IsPasswordShow()
		{
			int nRet = 0;

			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("PasswordShow");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{return true;}
			
			return false;
		}
		/// <summary>
		/// Reads DebugMode with the same pattern as IsPasswordShow.
		/// </summary>
		public bool IsDebugMode()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("DebugMode");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{
				return true;
			}
			
			return false;
		}
		
		
		/// <summary>
		/// Reads ScriptRunning with the same pattern; SetScriptRunning writes this value.
		/// </summary>
		public bool IsScriptRunning()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("ScriptRunning");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{return true;}
			
			return false;
		}
		
		/// <summary>
		/// Stores the flag as DWORD 1 or 0, creating the key if needed, and flushes before closing
		/// so the change is committed at once. Exceptions are swallowed, so a failed write is
		/// invisible to callers.
		/// </summary>
		public void SetScriptRunning(bool bValue)
		{
			int nValue = 0;
			if(bValue)
			{nValue = 1;}
					
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("ScriptRunning", nValue,RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Reads SubRecognize, which SetMainSubChanged writes; any value above 0 means true.
		/// </summary>
		public bool IsMainSubChanged()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("SubRecognize");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{return true;}
			
			return false;
		}
		
		/// <summary>
		/// Writes SubRecognize with the same DWORD-and-flush pattern as SetScriptRunning.
		/// </summary>
		public void SetMainSubChanged(bool bValue)
		{
			int nValue = 0;
			if(bValue)
			{nValue = 1;}
					
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("SubRecognize", nValue,RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Writes SystemError to the menu key rather than the settings key, and without the Flush
		/// that the settings-key setters use.
		/// </summary>
		public void SetSystemError(bool bValue)
		{
			int nValue = 0;
			if(bValue)
			{nValue = 1;}
					
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveMenu");
				RRegKey.SetValue("SystemError", nValue);
				RRegKey.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Reads through CreateSubKey, so the menu key is created if absent, and a missing value
		/// makes the cast throw and returns false.
		/// </summary>
		public bool IsSystemError()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveMenu");
				nRet =  (int)RRegKey.GetValue("SystemError");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{return true;}
			
			return false;
		}
		
		
		/// <summary>
		/// Reads EnableSecurity, treating an absent or unreadable value as disabled.
		/// </summary>
		public bool GetEnableSecurity()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("EnableSecurity");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{return true;}
			
			return false;
		}
		
		/// <summary>
		/// After storing the flag in either direction, calls DeleteInstallInfoEx to reset the Instl
		/// marker on every entry under SOFTWARE\Apps whose name contains one of three fixed
		/// strings. If the registry write throws, the resets are skipped. If one reset throws, the
		/// catch stops the resets after it.
		/// </summary>
		public void SetEnableSecurity(bool bValue)
		{
			int nValue = 0;
			if(bValue)
			{nValue = 1;}
					
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("EnableSecurity", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();

				DeleteInstallInfoEx("DORDARIO Active Local Security");
				DeleteInstallInfoEx("DORDARIO Active Security");
				DeleteInstallInfoEx("DORDARIO Active Remote Security");
			}
			catch
			{}
		}
		
		/// <summary>
		/// Sets Instl to 0 on exactly SOFTWARE\Apps\&lt;strPath&gt;, and only when that key already
		/// exists. The read-only open first means no key is created for an unknown name, and
		/// exceptions are not caught here.
		/// </summary>
		public void DeleteInstallInfo(string strPath)
		{
			RegistryKey RRegKey;
			RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Apps\" + strPath);
			if(RRegKey==null)
				return ;

			RRegKey.Close();
			RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Apps\" + strPath);
			RRegKey.SetValue("Instl", 0, RegistryValueKind.DWord);
			RRegKey.Flush();
			RRegKey.Close();

		}		

		/// <summary>
		/// Reads EnableExAuthentication; any value above 0 means enabled.
		/// </summary>
		public bool GetEnableExAuthentication()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("EnableExAuthentication");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{
				return true;
			}
			
			return false;
		}
		
		/// <summary>
		/// Writes EnableExAuthentication with the same DWORD-and-flush pattern.
		/// </summary>
		public void SetEnableExAuthentication(bool bValue)
		{
			int nValue = 0;
			if(bValue)
			{
				nValue = 1;
			}
					
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("EnableExAuthentication", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// This getter is stricter than the others because only a stored value of exactly 1 counts,
		/// so 2 or -1 returns false. IsSIMConnected and IsGPSThreadEnable both depend on it.
		/// </summary>
		public bool IsRemoteSecurityEnable()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("RemoteSecurity");
				RRegKey.Close();
			}
			catch
			{
				nRet = 0;
			}
			
			if(1== nRet)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns true only when remote security is on, the RIL driver key exists, and bit 0x2 of
		/// the phone Status value is clear. So a Status of 1 gives true and 3 gives false.
		/// </summary>
		public bool IsSIMConnected()
		{
			if(!IsRemoteSecurityEnable())
				return false;

			int status = 2;

			try
			{		
				// This only tests that the key exists: when it is missing, OpenSubKey returns
				// null, Close then throws, and the method returns false.
				Microsoft.Win32.RegistryKey regKey =	Microsoft.Win32.Registry.LocalMachine.OpenSubKey("Drivers\\BuiltIn\\RIL", false);
				regKey.Close();
			}
			catch
			{
				return false;
			}

			try
			{		
				Microsoft.Win32.RegistryKey regKey =	Microsoft.Win32.Registry.LocalMachine.OpenSubKey("System\\State\\Phone", false);
				// A missing key or a missing value throws here, which also returns false.
				status = (int)regKey.GetValue("Status");
				regKey.Close();
			}
			catch
			{
				return false;
			}

			if(0 != (status & 0x00000002))
				return false;

			return true;
		}


		/// <summary>
		/// Raises the value to at least 3 before storing it, so 1 is saved as 3. SetSysTime
		/// compares this value with a clock difference in seconds.
		/// </summary>
		public void SetGPSTimeAjustRange(int nValue)
		{
			if(nValue<3)
			{
				nValue = 3;
			}
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("GPSTimeAjustRange", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}
		/// <summary>
		/// Defaults to 3 when the value cannot be read and raises any stored value below 3 to 3, so
		/// callers never see less than 3, even after a direct registry edit.
		/// </summary>
		public int GetGPSTimeAjustRange()
		{
			int nRet = 3;

			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("GPSTimeAjustRange");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet<3)
			{
				return 3;
			}
			return nRet;
		}

		/// <summary>
		/// Writes the GPSTimeAjust switch, which SetSysTime checks first.
		/// </summary>
		public void SetGPSTimeAjust(bool bValue)
		{
			int nValue = 0;
			if(bValue)
			{nValue = 1;}
					
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("GPSTimeAjust", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Reads GPSTimeAjust; when it is false, SetSysTime returns without touching the clock.
		/// </summary>
		public bool GetGPSTimeAjust()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("GPSTimeAjust");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{return true;}
			
			return false;
		}

		/// <summary>
		/// Returns "" when the key or value is missing, and also when the value is not a string,
		/// since the cast throws. SetLogoffTime and IsOverLogoffTime treat an empty name as nobody
		/// logged in.
		/// </summary>
		public string GetLoginUserName()
		{
			string strUserName = "";
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				strUserName = (string)RRegKey.GetValue("username","");
				RRegKey.Close();
			}
			catch
			{}
			return strUserName;
		}
		/// <summary>
		/// Writing "" here makes GetLoginUserName return an empty name, which SetLogoffTime and
		/// IsOverLogoffTime treat as no user.
		/// </summary>
		public void SetLoginUserName(string strUserName)
		{			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("username", strUserName);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Returns the raw Admin DWORD without interpreting it, or 0 when it is missing.
		/// </summary>
		public int GetAdminFlag()
		{
			int nRet = 0;

			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("Admin");
				RRegKey.Close();
			}
			catch
			{}
			return nRet;
		}
		
		/// <summary>
		/// Writes any int as a DWORD, with no range check.
		/// </summary>
		public void SetAdminFlag(int nValue)
		{			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("Admin", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Returns the MAPURL string, or "" when it is missing.
		/// </summary>
		public string GetMasterGPSUrl()
		{
			string strMapUrl = "";
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				strMapUrl = (string)RRegKey.GetValue("MAPURL","");
				RRegKey.Close();
			}
			catch
			{}
			return strMapUrl;
		}

		/// <summary>
		/// The value name gets a suffix from nValue: 3 reads MasterTelNumber03 and 12 reads
		/// MasterTelNumber12. 123 reads MasterTelNumber123, because D2 sets only a minimum width.
		/// </summary>
		public string GetMasterTelNumber(int nValue)
		{
			string strNumber = "";
			try
			{
				RegistryKey RRegKey;
				string strKey = string.Format("MasterTelNumber{0:D2}",nValue );
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				strNumber = (string)RRegKey.GetValue(strKey,"");
				RRegKey.Close();
			}
			catch
			{}
			return strNumber;
		}
		/// <summary>
		/// Writes the same suffixed name that GetMasterTelNumber reads, so both sides must use the
		/// same index.
		/// </summary>
		public void SetMasterTelNumber(int nValue, string strTelNumber)
		{			
			try
			{
				RegistryKey RRegKey;
				string strKey = string.Format("MasterTelNumber{0:D2}",nValue );
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue(strKey, strTelNumber);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Returns false whenever remote security is off. Otherwise nRet starts at 1 and a missing
		/// key or value leaves it there, so the thread counts as enabled unless GPS_MEASURE is
		/// explicitly 0 or below.
		/// </summary>
		public bool IsGPSThreadEnable()
		{
			if(!IsRemoteSecurityEnable())
				return false;

			int nRet = 1;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("GPS_MEASURE");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Reads NewResult; any value above 0 means true.
		/// </summary>
		public bool IsNewResult()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("NewResult");
				RRegKey.Close();
			}
			catch
			{}
			if(nRet>0)
			{return true;}
			
			return false;
		}
		
		/// <summary>
		/// Writes NewResult with the DWORD-and-flush pattern.
		/// </summary>
		public void SetNewResult(bool bValue)
		{
			int nValue = 0;
			if(bValue)
			{nValue = 1;}
					
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("NewResult", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Stores latitude and longitude as one string joined by ';', so "1.5" and "2.5" become
		/// "1.5;2.5"; GetGPSPosition returns it without splitting.
		/// </summary>
		public void SetGPSPosition(string strLatitude,string Longitude )
		{
			string strWork = string.Format("{0};{1}",strLatitude,Longitude );

			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("gpsposition", strWork);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Returns the joined "latitude;longitude" string, or "" when nothing is stored; splitting
		/// is left to the caller.
		/// </summary>
		public string GetGPSPosition()
		{
			string strValue = "";
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				strValue = (string)RRegKey.GetValue("gpsposition","");
				RRegKey.Close();
			}
			catch
			{}
			return strValue;
		}

		/// <summary>
		/// Writes year/MM/dd HH:mm:ss with a four-digit year, the layout that GetLastGPSScanTime
		/// splits back into six numbers.
		/// </summary>
		public void SetLastGPSScanTime(System.DateTime dtValue)
		{
			string strDate = string.Format("{0:D4}/{1:D2}/{2:D2} {3:D2}:{4:D2}:{5:D2}", dtValue.Year, dtValue.Month, dtValue.Day, 
				dtValue.Hour, dtValue.Minute, dtValue.Second);

			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("gpsscantime", strDate);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Returns false when nothing is stored. Otherwise it splits on '/', ' ' and ':' into year,
		/// month, day, hour, minute and second and builds dt. The parsing sits outside the try, so
		/// a value in any other layout throws to the caller.
		/// </summary>
		public bool GetLastGPSScanTime(ref System.DateTime dt)
		{
			string strValue = "";
			try
			{
				RegistryKey RRegKey= Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				strValue = (string)RRegKey.GetValue("gpsscantime","");
				RRegKey.Close();
			}
			catch
			{}
			if(strValue.Length==0)
			{
				return false;
			}

			char[] chP ={'/', ' ', ':'}; 
			string[] strArray = strValue.Split(chP);
			dt = new DateTime(System.Convert.ToInt32(strArray[0]), System.Convert.ToInt32(strArray[1]), System.Convert.ToInt32(strArray[2]),
				System.Convert.ToInt32(strArray[3]), System.Convert.ToInt32(strArray[4]), System.Convert.ToInt32(strArray[5]));

			return true;
		}

		
		/// <summary>
		/// Records the current local time as the logoff moment, but only while a user name is
		/// stored; with no user it does nothing.
		/// </summary>
		public void SetLogoffTime()
		{
			if(GetLoginUserName().Length==0)
			{
				return;
			}

			// The string form is used so that GetLogoffTime can parse it with the same separators.
			string strValue  = this.GetLocalTime();

			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("logofftime", strValue);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Fills dt from Win32Methods.GetLocalTime to whole seconds, and it always returns true.
		/// </summary>
		public bool GetLocalTime(ref System.DateTime dt)
		{
			Win32Methods.SYSTEMTIME IpST = new Win32Methods.SYSTEMTIME();
			Win32Methods.GetLocalTime(ref IpST);
			dt = new DateTime(IpST.wYear, IpST.wMonth,IpST.wDay,
				IpST.wHour, IpST.wMinute, IpST.wSecond);

			return true;
		}
		/// <summary>
		/// Parses the logofftime value the same way GetLastGPSScanTime parses its value. An empty
		/// value, as written by DeleteLogoffTime, returns false.
		/// </summary>
		public bool GetLogoffTime(ref System.DateTime dt)
		{
			string strValue = "";
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				strValue = (string)RRegKey.GetValue("logofftime","");
				RRegKey.Close();
			}
			catch
			{}
			if(strValue.Length==0)
			{
				return false;
			}

			char[] chP ={'/', ' ', ':'}; 
			string[] strArray = strValue.Split(chP);
			dt = new DateTime(System.Convert.ToInt32(strArray[0]), System.Convert.ToInt32(strArray[1]), System.Convert.ToInt32(strArray[2]),
				System.Convert.ToInt32(strArray[3]), System.Convert.ToInt32(strArray[4]), System.Convert.ToInt32(strArray[5]));

			return true;
		}

		/// <summary>
		/// Clears the value by writing an empty string instead of deleting it, and GetLogoffTime
		/// reads that as no logoff time.
		/// </summary>
		public void DeleteLogoffTime()
		{
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("logofftime", "");
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}


		
		/// <summary>
		/// Returns true only when no user is logged in, LogoffEnableTime is positive, a logoff time
		/// is stored, and that time plus the configured hours is before the current local time.
		/// With a logoff at 10:00 and 2 hours, the answer is true from 12:00:01; at exactly
		/// 12:00:00 the strict comparison still gives false.
		/// </summary>
		public bool IsOverLogoffTime()
		{
			if(GetLoginUserName().Length != 0)
			{
				DebugTxt(0, 0, "IsOverLogoffTime : ログインしている");
				return false;
			}
			DebugTxt(0, 0, "IsOverLogoffTime : ログインしていない");
			
			int nTime = GetLogoffEnableTime();
			
			if(nTime>0 )
			{
				DateTime dt = new DateTime();
				if(GetLogoffTime(ref dt))
				{
					DateTime dtAdd = dt.AddHours(nTime);
					DateTime dtLocal = new DateTime();
					GetLocalTime(ref dtLocal);
					if(dtAdd<dtLocal)
					{
						DebugTxt(0, 0, "IsOverLogoffTime : ログオフ有効期限切れ");
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the current recognition counter from Times, or 0 when it is missing.
		/// </summary>
		public int GetRecogTimes()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("Times");
				RRegKey.Close();
			}
			catch
			{}
			return nRet;
		}
		
		/// <summary>
		/// Stores the counter as a DWORD and flushes it; AddRecogTimes writes through this method.
		/// </summary>
		public void SetRecogTimes(int nTimes)
		{
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("Times", nTimes, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Returns the limit from MaxTimes, or 0 when it is missing, which AddRecogTimes treats as
		/// no limit.
		/// </summary>
		public int GetMaxRecogTimes()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("MaxTimes");
				RRegKey.Close();
			}
			catch
			{}
			return nRet;
		}
		
		/// <summary>
		/// Stores the limit as a DWORD and flushes it.
		/// </summary>
		public void SetMaxRecogTimes(int nTimes)
		{
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("MaxTimes", nTimes,RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Reads the counter, increments it, stores it and reports whether it has reached the
		/// limit. With MaxTimes 3, calls starting from 0 return false, false, true, and then keep
		/// returning true. With MaxTimes 0 it never returns true, and nothing here resets the
		/// counter.
		/// </summary>
		public bool AddRecogTimes()
		{
			int nCurTimes = GetRecogTimes();
			int nMaxTimes = GetMaxRecogTimes();
			
			nCurTimes ++;
			SetRecogTimes(nCurTimes);
			if(nCurTimes >= nMaxTimes && nMaxTimes>0)
			{return true;}

			return false;

		}

		/// <summary>
		/// Returns the number of hours IsOverLogoffTime adds to the stored logoff time; 0, the
		/// value when nothing is stored, turns the expiry check off.
		/// </summary>
		public int GetLogoffEnableTime()
		{
			int nRet = 0;
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet =  (int)RRegKey.GetValue("LogoffEnableTime");
				RRegKey.Close();
			}
			catch
			{}
			return nRet;
		}
		
		/// <summary>
		/// Clamps the value to 0..999 before storing it, so -5 is saved as 0 and 1500 as 999.
		/// </summary>
		public void SetLogoffEnableTime(int nValue)
		{
			if(nValue<0)
			{
				nValue = 0;
			}
			if(nValue>999)
			{
				nValue = 999;
			}
			
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("LogoffEnableTime", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// Only exactly 1 counts as enabled, as in IsRemoteSecurityEnable.
		/// </summary>
		public bool GetSipControl()
		{
			int nRet = 0;
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet = (int)RRegKey.GetValue("SIPControl");
				RRegKey.Close();
			}
			catch
			{}
			if(1 == nRet)
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Writes 1 or 0 as a DWORD and flushes it.
		/// </summary>
		public void SetSipControl(bool bValue)
		{
			int nValue = 0;
			if(bValue)
			{
				nValue = 1;
			}

			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("SIPControl", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}
		
		/// <summary>
		/// Returns the raw LASSStatus DWORD, or 0 when it is missing, leaving the meaning of the
		/// value to callers.
		/// </summary>
		public int GetLASSStatus()
		{
			int nRet = 0;
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
				nRet = (int)RRegKey.GetValue("LASSStatus");
				RRegKey.Close();
			}
			catch
			{}
			return nRet;
		}
		/// <summary>
		/// Writes any int as a DWORD and flushes it.
		/// </summary>
		public void SetLASSStatus(int nValue)
		{
			try
			{
				RegistryKey RRegKey;
				RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity");
				RRegKey.SetValue("LASSStatus", nValue, RegistryValueKind.DWord);
				RRegKey.Flush();
				RRegKey.Close();
			}
			catch
			{}
		}

		/// <summary>
		/// When GPS time adjustment is on and the difference from the current UTC time is larger
		/// than the allowed range in seconds, sets the system clock from dtUniverge. With the
		/// default range of 3, a difference of 4 seconds in either direction resets the clock,
		/// while 3 does not.
		/// </summary>
		public void SetSysTime(System.DateTime dtUniverge)
		{
			if(!this.GetGPSTimeAjust() )
			{
				return ;
			}

			//今の時刻との差を計算
			System.TimeSpan timespan= dtUniverge - System.DateTime.Now.ToUniversalTime();

			// Builds a whole-second difference from the TimeSpan parts, which all share one sign:
			// 1 day 2 h 3 min 4 s gives 86400+7200+180+4 = 93784, and milliseconds are dropped.
			int nSpan = timespan.Days*24*60*60 + timespan.Hours*60*60 + timespan.Minutes*60 + timespan.Seconds;

			if(Math.Abs(nSpan) > this.GetGPSTimeAjustRange())
			{
				DebugTxt(Math.Abs(nSpan), GetGPSTimeAjustRange(), "AjustTime To " + dtUniverge.ToLocalTime().ToShortDateString() + " " + dtUniverge.ToLocalTime().ToLongTimeString());
				// The fields, milliseconds included, are copied straight from dtUniverge, so the
				// caller has to pass a UTC value.
				Win32Methods.SYSTEMTIME IpST = new Win32Methods.SYSTEMTIME();
				IpST.wYear =  (ushort)dtUniverge.Year;
				IpST.wMonth = (ushort)dtUniverge.Month;
				IpST.wDay = (ushort)dtUniverge.Day;
				IpST.wHour = (ushort)dtUniverge.Hour;
				IpST.wMinute = (ushort)dtUniverge.Minute;
				IpST.wSecond = (ushort)dtUniverge.Second;
				IpST.wMilliseconds = (ushort)dtUniverge.Millisecond;
				//コメント不可 >以下により UCT で設定される
				Win32Methods.SetSystemTime(ref IpST);
			}
		}

		/// <summary>
		/// Maps a pattern ID to a count, on-time and off-time and plays that pattern: ID 1 means
		/// three pulses of 100 on and 50 off. An unknown ID returns without vibrating, and the
		/// method returns 0 whatever the vibration call returns.
		/// </summary>
		public int PlayPatternVibrator(int nID)
		{
			int nCount;
			int nOnTime;
			int nOffTime;

			switch (nID)
			{
				case 0:
					nCount = 1;
					nOnTime = 200;
					nOffTime = 100;
					break;
				case 1:
					nCount = 3;
					nOnTime = 100;
					nOffTime = 50;
					break;
				case 2:
					nCount = 1;
					nOnTime = 700;
					nOffTime = 200;
					break;
				default :
					return 0;
			}
		
			Api.SysPlayVibrator(4, nCount, nOnTime, nOffTime);

			return 0;
		}
		/// <summary>
		/// Plays the given pattern and returns 1 only when the native call returns -6, and 0 for
		/// any other result.
		/// </summary>
		public int PlayPatternVibrator(int nCount, int nOnTime, int nOffTime)
		{
			if(Api.SysPlayVibrator(4, nCount, nOnTime, nOffTime) != -6)
			{
				return 0;
			}
			return 1;
		}

		/// <summary>
		/// Plays type&lt;NN&gt;.wav from the WAV folder, padding nID to two digits, so 7 gives
		/// type07.wav and 12 gives type12.wav. The PlaySound result is not checked and exceptions
		/// are swallowed, so the method always returns 0.
		/// </summary>
		public int PlayPatternSound(int nID, bool bSync)
		{
			string strType;
			strType = string.Format("type{0:D2}.wav", nID);

			string strPath = System.IO.Path.Combine(GetWavFolder(),  strType);
			try
			{
				if(bSync)
				{
					WCE_PlaySound(strPath, IntPtr.Zero, (int)(PlaySoundFlags.SND_SYNC | PlaySoundFlags.SND_FILENAME));
				}
				else
				{
					WCE_PlaySound(strPath, IntPtr.Zero, (int)(PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME));
				}
			}
			catch
			{}
			return 0;
		}

		/// <summary>
		/// Plays a file from the WAV folder only if it exists, and synchronously, so the caller
		/// waits until it ends.
		/// </summary>
		public void PlayDebugSound(
			string strFileName
			)
		{
			string strPath = Path.Combine(GetWavFolder(),  strFileName);
			if(File.Exists(strPath))
			{
				PlaySoundFile(strPath, true);
			}
		}

		/// <summary>
		/// bSync chooses between SND_SYNC, which blocks until playback ends, and SND_ASYNC. Both
		/// add SND_FILENAME so the string is read as a path, and the method always returns 0.
		/// </summary>
		public int PlaySoundFile(string strFilePath, bool bSync)
		{
			try
			{
				if(bSync)
				{
					WCE_PlaySound(strFilePath, IntPtr.Zero, (int)(PlaySoundFlags.SND_SYNC | PlaySoundFlags.SND_FILENAME));
				}
				else
				{
					WCE_PlaySound(strFilePath, IntPtr.Zero, (int)(PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_FILENAME));
				}
			}
			catch
			{}
			
			return 0;

		}

		/// <summary>
		/// Creates each missing level of the path, one part at a time. Doubled backslashes are
		/// collapsed first so the split gives no empty parts in the middle, and the length check
		/// skips the empty leading part of a rooted path. Any exception returns false, possibly
		/// after some levels were already created.
		/// </summary>
		public bool CreateDirectory(string strPath)
		{
			try
			{
				string[] pathList = strPath.Replace("\\\\", @"\").Split('\\');
				string strWorkpath = "";
				foreach(string pathPart in pathList)
				{
					strWorkpath = Path.Combine(strWorkpath, pathPart);
					if(strWorkpath.Length==0)
					{
						continue;
					}
					if(!Directory.Exists(strWorkpath))
					{
						Directory.CreateDirectory(strWorkpath);
					}
				}
			}
			catch
			{
				return false;
			}
			return true;

		}

		/// <summary>
		/// Hex-dumps nCount bytes from nStartPos as uppercase two-digit pairs with no separator, so
		/// {0x0A, 0xFF} gives "0AFF". nCount 0 gives "", and a range past the end of the array
		/// throws.
		/// </summary>
		public string MakeDumpString(ref byte[] pPos, int nStartPos, int nCount)
		{
			string strDump =  "";

			for(int nIndex=0; nIndex<nCount; nIndex++)
			{
				strDump = strDump + pPos[nStartPos+nIndex].ToString("X2");
			}

			return strDump;
		}

		public string GetVersion()
		{
			System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
			Version ver = assembly.GetName().Version;
			string strVersion = ver.ToString();
			string[] arStr = strVersion.Split('.');
			
			return string.Format("Ver.{0}.{1}{2}", arStr[0], arStr[1],arStr[2]);

		}

				
		
		/// <summary>
		/// Wraps the native export of the same name: it supplies a 1024-character output buffer and
		/// returns whatever the native call wrote into it.
		/// </summary>
		public string GetMD5ChecksumFromString(string str)
		{
			StringBuilder lpszOutString = new StringBuilder(1024);
			GetMD5ChecksumFromString(str, lpszOutString);

			return lpszOutString.ToString();
		}
		
		/// <summary>
		/// Starts the executable in the root folder with no arguments and does not wait for it; a
		/// launch failure is swallowed.
		/// </summary>
		public void ScriptExecute()
		{
			try
			{
				Process.Start( System.IO.Path.Combine(GetRootFolder(),  "TelraVo.exe"), "");
			}
			catch
			{
				return;
			}
		}


		/// <summary>
		/// Clears the read-only attribute first, because deleting a read-only file throws. A
		/// missing file is a no-op, and other errors propagate.
		/// </summary>
		public static void DeleteFile(string stFilePath)
		{
			FileInfo fi = new FileInfo(stFilePath);
			if(fi.Exists)
			{
				if((fi.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					fi.Attributes = FileAttributes.Normal;
				}
				fi.Delete();
			}

		}
		/// <summary>
		/// Deletes a directory tree. At each level it clears read-only on the files and recurses
		/// into subdirectories so they go first. It then resets a read-only directory's attributes
		/// to plain Directory and deletes it recursively; exceptions propagate.
		/// </summary>
		public static void DeleteDirectory(DirectoryInfo hDirectoryInfo)
		{
			foreach(FileInfo file in hDirectoryInfo.GetFiles())
			{
				if((file.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
				{
					file.Attributes = FileAttributes.Normal;
				}
			}
			foreach(DirectoryInfo dir in hDirectoryInfo.GetDirectories())
			{
				DeleteDirectory(dir);
			}

			if((hDirectoryInfo.Attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
			{
				hDirectoryInfo.Attributes = FileAttributes.Directory;
			}
			hDirectoryInfo.Delete(true);
		}
		/// <summary>
		/// If strValue names an existing directory, deletes it and its contents. Otherwise the last
		/// segment is a file pattern in the parent folder: "*" removes all files and subdirectories
		/// of the parent but keeps the parent, and any other pattern such as "*.log" removes only
		/// matching files. Each item is tried even after a failure, and the result is false if any
		/// step failed.
		/// </summary>
		public bool TryDeleteDirectory(string strValue)
		{
			bool bRet = true;
			string strParent = System.IO.Path.GetDirectoryName(strValue);
			string strFilePattern = System.IO.Path.GetFileName(strValue);
	

			if(Directory.Exists(strValue))
			{
				try
				{
					DeleteDirectory(new DirectoryInfo(strValue));
				}
				catch
				{
					bRet = false;
				}
			}
			else
			{
				// GetDirectoryName returns null for a root path, so there is no parent folder to
				// search.
				if(strParent == null)
					return false;

				// An empty parent, as for a bare "file.txt", is treated as the root.
				if(strParent.Length == 0)
				{
					strParent = "\\";
				}

				if( strFilePattern == "*")
				{
					string[] strFilePath = new string[0];
					try
					{
						strFilePath = Directory.GetFiles(strParent);
					}
					catch
					{
						bRet = false;
					}
					foreach(string strDelValue in strFilePath)
					{
						try
						{
							DeleteFile(strDelValue);
						}
						catch
						{
							bRet = false;
						}
					}
				
					string[] DirPath = new string[0];
					try
					{
						DirPath =  Directory.GetDirectories(strParent);
					}
					catch
					{
						bRet = false;
					}
					foreach(string strDelValue in DirPath)
					{
						try
						{
							HTCommonClass.DeleteDirectory(new DirectoryInfo(strDelValue));
						}
						catch
						{
							bRet = false;
						}
					}
				}
				else
				{
					string[] strFilePath = new string[0];
					try
					{
						strFilePath = Directory.GetFiles(strParent, strFilePattern);
					}
					catch
					{
						bRet = false;
					}
					foreach(string strDelValue in strFilePath)
					{
						try
						{
							HTCommonClass.DeleteFile(strDelValue);
						}
						catch
						{
							bRet = false;
						}
					}
					
				}
			}
			return bRet;

		}


		/// <summary>
		/// Adds to strReqList each distinct call number (the text before the first '_') from all
		/// .req files, so A_x.req and A_y.req add A once, then sorts the whole list. Entries
		/// already in the list are kept and not duplicated.
		/// </summary>
		public void GetRequestCallNumberList(ref ArrayList strReqList)
		{
			string[] files = Directory.GetFiles(GetRequestSMFolder() , "*.req" );
			string strFileName;
			string[] strParts;
			bool bAlready;
			foreach( string strFilePath in files)
			{
				strFileName = System.IO.Path.GetFileNameWithoutExtension(strFilePath);
				strParts = strFileName.Split('_');

				bAlready = false;
				foreach(string str in strReqList)
				{
					if(str == strParts[0])
					{
						bAlready = true;
						break;
					}
				}
						
				if(bAlready == false)
				{
					strReqList.Add(strParts[0]);
				}
			}
			strReqList.Sort();
		}

		/// <summary>
		/// Returns a file's last write time converted to local time, to whole seconds. If
		/// FindFirstFile reports no match (-1), returns default(DateTime). The search handle is
		/// closed before the data is used.
		/// </summary>
		public DateTime GetFileLastLocalWriteTime(string strFilePath)
		{
			int hfind;
			Win32Methods.WIN32_FIND_DATA lpFindFileData;
			hfind = Win32Methods.FindFirstFile(strFilePath, out lpFindFileData);
			if(hfind == -1)
			{
				return default(DateTime);
			}
			Win32Methods.FindClose(hfind);

			// Joins the two 32-bit halves of the FILETIME into one 64-bit count: the high part
			// shifted left 32 bits, ORed with the low part.
			long lastWriteTime = (long)lpFindFileData.ftLastWriteTime.dwHighDateTime << 32 | lpFindFileData.ftLastWriteTime.dwLowDateTime;
			
			long localTime=0;
			Win32Methods.FileTimeToLocalFileTime(ref lastWriteTime, ref localTime);
			
			Win32Methods.SYSTEMTIME time = new Win32Methods.SYSTEMTIME();
			Win32Methods.FileTimeToSystemTime(ref localTime, ref time);

			DateTime dtModify;
			dtModify = new DateTime(time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond);

			return dtModify;
		}

		/// <summary>
		/// Works like GetFileLastLocalWriteTime but skips the local conversion, so the result is
		/// the UTC write time.
		/// </summary>
		public DateTime GetFileLastUtcWriteTime(string strFilePath)
		{
			int hfind;
			Win32Methods.WIN32_FIND_DATA lpFindFileData;
			hfind = Win32Methods.FindFirstFile(strFilePath, out lpFindFileData);
			if(hfind == -1)
			{
				return default(DateTime);
			}
			Win32Methods.FindClose(hfind);
			long lastWriteTime = (long)lpFindFileData.ftLastWriteTime.dwHighDateTime << 32 | lpFindFileData.ftLastWriteTime.dwLowDateTime;

			Win32Methods.SYSTEMTIME time = new Win32Methods.SYSTEMTIME();
			Win32Methods.FileTimeToSystemTime(ref lastWriteTime, ref time);

			DateTime dtModify;
			dtModify = new DateTime(time.wYear, time.wMonth, time.wDay, time.wHour, time.wMinute, time.wSecond);

			return dtModify;
		}
	
		/// <summary>
		/// Appends the local write time of each request file for the number and sorts the list.
		/// These times are the keys that GetRequestGUID maps back to files.
		/// </summary>
		public void GetRequestDateList(string strCallNumber, ref ArrayList strDateList)
		{
			string[] strFilePath = Directory.GetFiles(GetRequestSMFolder() , strCallNumber + "_*.req");
			foreach(string strFile in strFilePath)
			{
				strDateList.Add(GetFileLastLocalWriteTime(strFile));
			}
			strDateList.Sort();
		}
	
		/// <summary>
		/// Maps a time from GetRequestDateList back to a request file by exact equality to the
		/// second and returns the text after the first '_' in its name. If two files share that
		/// second, the first one GetFiles returns wins; no match returns "".
		/// </summary>
		public string GetRequestGUID(string strCallNumber, DateTime dtDateTime)
		{
			DateTime filePathTime;
			string[] strDataPath;
								
			string[] FileArray = Directory.GetFiles(GetRequestSMFolder() , strCallNumber + "_*.req");
			foreach(string filepath in FileArray)
			{
				filePathTime = GetFileLastLocalWriteTime(filepath);
				
				if(filePathTime.CompareTo(dtDateTime) == 0)
				{
					strDataPath = System.IO.Path.GetFileNameWithoutExtension(filepath).Split('_');
					return strDataPath[1];
				}
			}
			return "";
		}

		/// <summary>
		/// Returns true only when exactly one file has this exact name, and then dt receives its
		/// local write time.
		/// </summary>
		public bool GetRequestDate(string strCallNumber, string strGUID, ref DateTime dt)
		{
			string[] strFilePath = Directory.GetFiles(GetRequestSMFolder() , strCallNumber + "_"+ strGUID + ".req");
			if(strFilePath.Length==1)
			{
				dt = GetFileLastLocalWriteTime(strFilePath[0]);
				return true;
			}
			return false;
		}


		/// <summary>
		/// Adds each distinct call number from answer files whose base name splits on '_' into
		/// exactly two parts; names with more or fewer parts are ignored. Unlike the request list,
		/// this one is not sorted and the file extension is not filtered.
		/// </summary>
		public void GetAnswerdCallNumberList(ref ArrayList strDateList)
		{
			string[] FileArray = Directory.GetFiles(GetAnswerSMFolder());
			foreach(string strFile in FileArray)
			{
				string[] strParts = System.IO.Path.GetFileNameWithoutExtension(strFile).Split('_');
				if(strParts.Length == 2)
				{
					if(!strDateList.Contains(strParts[0]))
					{
						strDateList.Add(strParts[0]);
					}
				}
			}
		}

		/// <summary>
		/// Each folder getter builds its path under the application-data folder and calls
		/// CreateDirectory on every call. The returned folder normally exists, but a creation
		/// failure is ignored and the path is returned anyway.
		/// </summary>
		public string GetRequestSMFolder()
		{
			string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) ;
			strPath = System.IO.Path.Combine(strPath, @"DORDARIO\ActiveSecurity\SM\REQUEST");

			CreateDirectory(strPath);

			return strPath;
		}
		public string GetLowSMFolder()
		{
			string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) ;
			strPath = System.IO.Path.Combine(strPath, @"DORDARIO\ActiveSecurity\SM\LOW");

			CreateDirectory(strPath);
			
			return strPath;
		}
		public string GetSecuritySMFolder()
		{
			string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) ;
			strPath = System.IO.Path.Combine(strPath, @"DORDARIO\ActiveSecurity\SM\SECURITY");

			CreateDirectory(strPath);
			
			return strPath;
		}
		public string GetPreAnswerSMFolder()
		{
			string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) ;
			strPath = System.IO.Path.Combine(strPath, @"DORDARIO\ActiveSecurity\SM\PREANSWER");

			CreateDirectory(strPath);
			
			return strPath;
		}

		public string GetAnswerSMFolder()
		{
			string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) ;
			strPath = System.IO.Path.Combine(strPath, @"DORDARIO\ActiveSecurity\SM\ANSWER");

			CreateDirectory(strPath);
			
			return strPath;
		}
		public string GetScriptWorkFolder()
		{
			string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) ;
			strPath = System.IO.Path.Combine(strPath, @"DORDARIO\ActiveSecurity\SCRIPT\WORK");

			CreateDirectory(strPath);
			
			return strPath;
		}
		/// <summary>
		/// The SCRIPT folder is the parent of the WORK folder that GetScriptWorkFolder returns.
		/// </summary>
		public string GetScriptFolder()
		{
			string strPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) ;
			strPath = System.IO.Path.Combine(strPath, @"DORDARIO\ActiveSecurity\SCRIPT");

			CreateDirectory(strPath);
			return strPath;
		}
		public string GetLocalScriptFilePath()
		{
			string strPath = System.IO.Path.Combine(GetScriptFolder(),  @"LocalScript.txt");

			return strPath;
		}
		/// <summary>
		/// The to-do file sits in the SECURITY folder, not in the SCRIPT folder that
		/// GetLocalScriptFilePath uses.
		/// </summary>
		public string GetLocalScriptToDoFilePath()
		{
			string strPath = System.IO.Path.Combine(GetSecuritySMFolder(),  @"LocalScript.ToDO");

			return strPath;
		}




		/// <summary>
		/// This is a fixed absolute path under Program Files, created on demand; the WAV, HELP and
		/// HTML script folders and the launched executable all sit below it.
		/// </summary>
		public string GetRootFolder()
		{
			String strPath = "\\Program Files\\DORDARIO";
			strPath = System.IO.Path.Combine(strPath, @"ActiveSecurity");
			CreateDirectory(strPath);
			return strPath;
		}

		public string GetWavFolder()
		{
			string strPath = System.IO.Path.Combine(GetRootFolder(),  "WAV");

			CreateDirectory(strPath);

			return strPath;
		}

		public string GetHELPFolder()
		{
			string strPath = System.IO.Path.Combine(GetRootFolder(),  @"HTML\HELP");
			
			CreateDirectory(strPath);
			
			return strPath;
		}
		public string GetHTMLScriptFolder()
		{
			string strPath = System.IO.Path.Combine(GetRootFolder(), @"HTML\Script");

			CreateDirectory(strPath);
			
			return strPath;	
		}

		/// <summary>
		/// Appends each line of the file, read with the system default encoding, to strOptionArray.
		/// Lines starting with "//" (such as SaveScriptFile's timestamp header) or "Limit" (the
		/// line CopyFileWithTimeLimit adds) are skipped. Any exception returns false, possibly
		/// after some lines were already added.
		/// </summary>
		public bool LoadScriptFile(string strFilePath, ref ArrayList strOptionArray)
		{
			//コンパイルしたスクリプトファイルを読みこみ配列に格納する
			try
			{
				StreamReader sr = new StreamReader(strFilePath,System.Text.Encoding.Default);
				while(sr.Peek() >= 0){
					string strLine = sr.ReadLine();                               //ReadLine()で読みこみ
					if((!strLine.StartsWith("//")) && ( !strLine.StartsWith("Limit")))
					{
						strOptionArray.Add(strLine);
					}
				}
				sr.Close();
			}
			catch
			{
				return false;
			}
			return true;
		}


		
		/// <summary>
		/// Writes the text to the pre-answer folder as
		/// &lt;tel&gt;_&lt;guid&gt;_&lt;n&gt;_&lt;all&gt;.ans, so A, G, 2, 5 gives A_G_2_5.ans,
		/// replacing any file of that name. Any failure returns false.
		/// </summary>
		public bool SavePreAnsFile(string strAnsString, 
			string strTelNumber, 
			string strGUID,
			int nNumber,
			int nAllNumber
			)
		{
			try
			{
				string strFullPath = System.IO.Path.Combine(GetPreAnswerSMFolder(),string.Format("{0}_{1}_{2}_{3}.ans", strTelNumber, strGUID, nNumber,nAllNumber )) ;
				
				StreamWriter sw = new StreamWriter(strFullPath,false, System.Text.Encoding.Default);
				
				sw.Write(strAnsString);
				
				sw.Flush();
				sw.Close();	
			}
			catch
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Overwrites the file with a "// " line holding the current local time, followed by each
		/// entry on its own line. LoadScriptFile skips that header when reading the file back.
		/// </summary>
		public bool SaveScriptFile(string strFilePath, ref ArrayList strOptionArray)
		{
			DateTime dtNow = new DateTime();
			this.GetLocalTime(ref dtNow);
			
			//実行したスクリプトをすべて保存する
			try
			{
				StreamWriter sw = new StreamWriter(strFilePath,false, System.Text.Encoding.Default);
				
				string strDateTime = string.Format("// {0}", dtNow.ToString("yyyy/MM/dd HH:mm:ss"));
				sw.WriteLine(strDateTime);
				
				
				foreach(string strLine in strOptionArray)
				{
					sw.WriteLine(strLine);
				}
				sw.Flush();
				sw.Close();	
			}
			catch
			{
				return false;
			}
			return true;
			
		}


		/// <summary>
		/// Returns false if the name contains any character from GetInvalidPathChars, and true
		/// otherwise, including for an empty string.
		/// </summary>
		public bool IsFileName(string strFileName)
		{
			char[] chArray = System.IO.Path.GetInvalidPathChars();
			foreach(char ch in chArray)
			{
				if(strFileName.IndexOf(ch) > -1)
				{
					return false;
				}
			}
			return true;
			
		}


		/// <summary>
		/// Deletes the number's request and answer files, except those whose id part is "00000000".
		/// A failure on one file is ignored and the loop continues, but an error from GetFiles is
		/// not caught.
		/// </summary>
		public void DeleteAllResult(string strCallNumber)
		{
			string[] strFilePath;

			//共通のrequestファイルはすべて消す
			strFilePath = Directory.GetFiles(GetRequestSMFolder() ,strCallNumber + "_*.req" );
			foreach(string strDelValue in strFilePath)
			{
				try
				{
					string[] strParts = Path.GetFileNameWithoutExtension(strDelValue).Split('_');
					if( strParts[1] != "00000000")
					{
						System.IO.File.Delete(strDelValue);
					}
				}
				catch
				{}
			}
			
			//共通のANSWERは消す
			
			strFilePath = Directory.GetFiles(GetAnswerSMFolder() , strCallNumber + "_*.ans");
			foreach(string strDelValue in strFilePath)
			{
				try
				{
					string[] strParts = Path.GetFileNameWithoutExtension(strDelValue).Split('_');
					if( strParts[1] != "00000000")
					{
						System.IO.File.Delete(strDelValue);
					}
				}
				catch
				{
				}
			}
		}
		
		/// <summary>
		/// Deletes the one request file and one answer file for the pair. File.Delete does not
		/// throw for a missing file, and other errors are ignored.
		/// </summary>
		public void DeleteSingleResult(string strCallNumber, string strGUID)
		{
			string strFilePath;
			
			//共通のrequestファイルはすべて消す
			strFilePath = Path.Combine(GetRequestSMFolder(),  strCallNumber + "_" + strGUID + ".req" );
			
			try
			{
				System.IO.File.Delete(strFilePath);
			}
			catch
			{}
			
			strFilePath = Path.Combine(GetAnswerSMFolder(),  strCallNumber + "_" + strGUID + ".ans" );
			try
			{
				System.IO.File.Delete(strFilePath);
			}
			catch
			{
			}
		}



		/// <summary>
		/// Looks for the first line of the answer file that starts with "-30" after trimming and
		/// returns the fields after its first ';'. "-30;a;b;c" returns "a;b;c", while "-30;a;-"
		/// returns "" because the second field is "-". A line with fewer than two fields or no ';',
		/// a missing file or a read error also give "", and later "-30" lines are never examined.
		/// </summary>
		public string GetGPSResult(string strCallNumber, string strGUID)
		{
			string strFilePath = System.IO.Path.Combine(GetAnswerSMFolder(), strCallNumber+ "_" + strGUID + ".ans" );
			
			if(!File.Exists(strFilePath) )
					{return "";}
			
			string strLine;
			string strParam;
			int  nIndex ;
			string[] strParts;
			
			//ANSファイルを開く
			try
			{
				using(StreamReader sr = new StreamReader(strFilePath,System.Text.Encoding.Default))
				while(sr.Peek() >= 0){
					strLine = sr.ReadLine().Trim();
					//行が30で始まっていたら
					if(strLine.StartsWith("-30"))
					{
						nIndex = strLine.IndexOf(";");
						string	strFirst = strLine.Substring(0, nIndex);
						//最初の要素郡だけ
						strParam =  strLine.Substring(nIndex+1, strLine.Length - nIndex-1);
						strParts = strParam.Split(';');
						try
						{
							if(strParts[1] == "-")
							{return "";}
							return strParam;
						}
						catch
						{
							return "";
						}
					}
				}
			}
			catch
			{}
			
			return "";
		}

		/// <summary>
		/// Returns the first line starting with "Limit", with "Limit " removed, so "Limit 30" gives
		/// "30". It reads the line CopyFileWithTimeLimit writes; a missing file or no such line
		/// gives "".
		/// </summary>
		public string GetRequestTimeLimit(string strCallNumber, string strGUID)
		{
			string strEnableLimit = "";
			//最初のRequestから制限時刻を取り出す
			try
			{
				string strReqPath = Path.Combine(GetRequestSMFolder(),  strCallNumber + "_" + strGUID + ".req" );
				StreamReader sr = new StreamReader(strReqPath,System.Text.Encoding.Default);
				while(sr.Peek() >= 0){
					string strLine = sr.ReadLine();
					if(strLine.StartsWith("Limit"))
					{
						strEnableLimit = strLine.Replace("Limit ", "");
						break;
					}
				}
				sr.Close();	
			}
			catch
			{
				return "";
			}

			return strEnableLimit;
		}
		
		/// <summary>
		/// Renders a request as HTML in the script work folder and sets strOutputPath. Without an
		/// answer file it falls back to ExchangeScriptToHTML and returns false. With one, it fills
		/// the ResultScript template's [PARTS] line with a row per request line, marking rows the
		/// answer confirms, and returns true; any exception there falls back the same way and
		/// returns false.
		/// </summary>
		public bool MargeScriptToHTML(string strCallNumber, string strGUID,string strCulture, ref EXplainClass explainClass, ref string strOutputPath)
		{
			string strReqScriptPath =  Path.Combine(GetRequestSMFolder(),  strCallNumber + "_" + strGUID + ".req");
			string strAnsScriptPath =  Path.Combine(GetAnswerSMFolder(),  strCallNumber + "_" + strGUID + ".ans");
			
			string strHTMLFilePath = "";
			
			if(File.Exists(strAnsScriptPath))
			{
				strHTMLFilePath = Path.Combine(GetHTMLScriptFolder(),  "ResultScript." + strCulture + ".htm");
			}
			else
			{
				strHTMLFilePath = Path.Combine(GetHTMLScriptFolder(),  "ReqScript." + strCulture + ".htm");
				// Exceptions from this fallback are not caught here and reach the caller.
				strOutputPath = ExchangeScriptToHTML( strReqScriptPath, strCulture, ref explainClass); 
				return false;
			}
			
			try
			{
				//スクリプトのHTMLファイル名を指定言語のものにする
				string strOutputHtm = Path.Combine(GetScriptWorkFolder(),  "Script." + strCulture + ".htm");
				//イメージファイルをチェックフォルダにコピーする
				string strCheckGifSrc = Path.Combine(GetHTMLScriptFolder(),  "check.gif");
				// The rows reference check.gif through a relative src, so the image is copied next
				// to the output file; a failed copy is ignored.
				string strCheckGifDst = Path.Combine(GetScriptWorkFolder(),  "check.gif");
				try
				{
					File.Copy(strCheckGifSrc, strCheckGifDst, true);
				}
				catch
				{
				}
				
				ArrayList strReqReqArray = new ArrayList();
				ArrayList strReqAnsArray = new ArrayList();
				ArrayList strTemplateLines = new ArrayList();
				
				
				//スクリプトファイルを配列に取る
				LoadScriptFile(strReqScriptPath, ref strReqReqArray);
				LoadScriptFile(strAnsScriptPath, ref strReqAnsArray);
				
				//テンプレートHTMLファイルの内容を配列に取る
				StreamReader sr = new StreamReader( strHTMLFilePath,System.Text.Encoding.Default);
				while(sr.Peek() >= 0){
					string strLine = sr.ReadLine();
					strTemplateLines.Add(strLine);
				}
				sr.Close();
				
				
				//出力ファイルを開く
				using(StreamWriter sw = new StreamWriter(strOutputHtm,false, System.Text.Encoding.Default))
				{
				
				//順繰りに出力していく
				foreach(string strLine in strTemplateLines)
				{
					string strCheckLine = strLine.Trim();
					// The placeholder is matched after trimming and ignoring case, so "  [parts]"
					// also works, and every other template line is copied unchanged.
					if(strCheckLine.ToUpper() == "[PARTS]")
					{
						//パーツ部分を埋める
						for(int nCount = 0; nCount <  strReqReqArray.Count; nCount++)
						{
							bool bMatchReq = false;
							
							// A line without ';' produces no row, but nCount still advances, so
							// the row numbers skip it.
							int nIndex = ((string)strReqReqArray[nCount]).IndexOf(";");
							if(nIndex < 0)
								continue;
							string	strReqFirst = ((string)strReqReqArray[nCount]).Substring(0, nIndex);
							//最初の要素郡だけ
							string	strReqParam =  ((string)strReqReqArray[nCount]).Substring(nIndex+1, ((string)strReqReqArray[nCount]).Length - nIndex-1);

							string strAnsFirst = "";

							// Compares the answer line at the same index; if it is missing or has
							// no ';', the exception leaves strAnsFirst empty and the row stays
							// unmarked.
							try
							{
								int nIndex2 = ((string)strReqAnsArray[nCount]).IndexOf(";");
								strAnsFirst = ((string)strReqAnsArray[nCount]).Substring(0, nIndex2);
							}
							catch
							{}

							// A row is checked when the answer's first field starts with '-' and
							// equals the request's first field after every '-' is removed. So
							// request 12 with answer -12 matches, while answer 12 does not.
							if( strReqFirst == strAnsFirst.Replace("-","") && strAnsFirst.IndexOf ('-') == 0)
							{
								bMatchReq = true;
							}

							sw.WriteLine("<tr>");
							string strWrite;
							
							if(bMatchReq)
							{
								strWrite = @"<td><img src=""check.gif""></td>";
							}
							else
							{
								strWrite = @"<td>-</td>";
							}
							sw.WriteLine(strWrite);

							strWrite = string.Format(@"<td noWrap>{0}</td>", (nCount+1).ToString());
							sw.WriteLine(strWrite);

							// The ID and explanation cells come from explainClass, through the
							// same two calls that ExchangeScriptToHTML makes.
							strWrite = string.Format(@"<td>{0}</td>", explainClass.ExchangeIDtoString(strReqFirst)) ;
							sw.WriteLine(strWrite);

							strWrite = string.Format(@"<td>{0}</td>", explainClass.ExchengeIDtoExplain( strReqFirst, strReqParam)) ;
							sw.WriteLine(strWrite);

							sw.WriteLine("</tr>");
						}
					}
					else
					{
						sw.WriteLine(strLine);
					}
				}
				
				
				sw.Flush();
				sw.Close();	
				}
				
				strOutputPath = strOutputHtm;
			}
			catch
			{
				strHTMLFilePath = Path.Combine(GetHTMLScriptFolder(),  "ReqScript." + strCulture + ".htm");
				strOutputPath = ExchangeScriptToHTML( strReqScriptPath, strCulture, ref explainClass); 
				
				return false;
			}
			
			return true;
		}
		/// <summary>
		/// Builds the request-only HTML: loads the script with LoadScriptFile, copies the Script
		/// template line by line and replaces the [PARTS] line with a numbered row per entry. The
		/// output is Script.&lt;culture&gt;.htm in the work folder, the same file MargeScriptToHTML
		/// writes, so each call overwrites the previous result. Nothing here catches exceptions.
		/// </summary>
		public string ExchangeScriptToHTML(string strScriptPath , string strCulture, ref EXplainClass explainClass)
		{
			ArrayList strReqArray = new ArrayList();
			LoadScriptFile(strScriptPath, ref strReqArray);
			
			//スクリプトのHTMLファイル名を指定言語のものにする
			string strOutputHtm = Path.Combine(GetScriptWorkFolder(),  "Script." + strCulture + ".htm");
			
			ArrayList strTemplateLines = new ArrayList();
			
			string strHTMLFilePath = Path.Combine(GetHTMLScriptFolder(),  "Script." + strCulture + ".htm");
			
			StreamReader sr = new StreamReader( strHTMLFilePath,System.Text.Encoding.Default);
			while(sr.Peek() >= 0){
				string strLine = sr.ReadLine();
				strTemplateLines.Add(strLine);
			}
			sr.Close();
			
			//出力ファイルを開く
			StreamWriter sw = new StreamWriter(strOutputHtm,false, System.Text.Encoding.Default);
			
			//順繰りに出力していく
			foreach(string strLine in strTemplateLines)
			{
				string strCheckLine = strLine.Trim();
				if(strCheckLine.ToUpper() == "[PARTS]")
				{
					//パーツ部分を埋める
					int nCount2 = 0;
					
					foreach(string strPart in strReqArray)
					{
						// The counter advances before the ';' check, so entries without ';' leave
						// gaps in the numbering.
						nCount2 ++;
						int nIndex = strPart.IndexOf(";");
						if(nIndex < 0)
							continue;
						
						string	strFirst = strPart.Substring(0, nIndex);
						//最初の要素郡だけ
						string	strParam =  strPart.Substring(nIndex+1, strPart.Length - nIndex-1);
						
						sw.WriteLine("<tr>");
						string strWrite;

						strWrite = string.Format(@"<td noWrap>{0}</td>", nCount2.ToString());
						sw.WriteLine(strWrite);
						
						strWrite = string.Format(@"<td>{0}</td>", explainClass.ExchangeIDtoString(strFirst));
						sw.WriteLine(strWrite);
						
						strWrite = string.Format(@"<td>{0}</td>", explainClass.ExchengeIDtoExplain( strFirst, strParam));
						sw.WriteLine(strWrite);
						
						sw.WriteLine("</tr>");
					}
				}
				else
				{
					sw.WriteLine(strLine);
				}
			}
			
			
			sw.Flush();
			sw.Close();	
			
			return strOutputHtm;
		}

		/// <summary>
		/// Recreates strDst from strSrc line by line in the system default encoding, first deleting
		/// the target and ignoring any failure. Every line is written with WriteLine, so the copy
		/// always ends with a line break even when the source does not.
		/// </summary>
		public void CopyFile(string strSrc, string strDst)
		{
			ArrayList strReqArray = new ArrayList();
			
			try{
				File.Delete(strDst);
			}catch
			{}

			StreamReader sr = new StreamReader(strSrc,System.Text.Encoding.Default);
			while(sr.Peek() >= 0){
				string strLine = sr.ReadLine();                             
				strReqArray.Add(strLine);
			}
			sr.Close();
			
			
			//出力ファイルを開く
			StreamWriter sw = new StreamWriter(strDst,false, System.Text.Encoding.Default);
			
			foreach(string strLine in strReqArray)
			{
				sw.WriteLine(strLine);
			}
			
			sw.Flush();
			sw.Close();	
		}

		/// <summary>
		/// These are thin wrappers over Convert's Base64 methods, and Base64StringToBytes throws on
		/// text that is not valid Base64.
		/// </summary>
		public string  BytesToBase64String(byte[] bytes) 
		{
			return Convert.ToBase64String(bytes);
		}
    
		public byte[] Base64StringToBytes(string byteString) 
		{
			return Convert.FromBase64String(byteString);
		}

		/// <summary>
		/// Works like CopyFile but writes "Limit " plus strEnableLimit as the first line;
		/// GetRequestTimeLimit reads that line back, and LoadScriptFile skips it.
		/// </summary>
		public void CopyFileWithTimeLimit(string strSrc, string strDst	,string strEnableLimit)
		{
			ArrayList strReqArray = new ArrayList();

			
			try{
				File.Delete(strDst);
			}catch
			{}

			StreamReader sr = new StreamReader(strSrc,System.Text.Encoding.Default);
			while(sr.Peek() >= 0){
				string strLine = sr.ReadLine();                             
				strReqArray.Add(strLine);
			}
			sr.Close();
			
			
			//出力ファイルを開く
			StreamWriter sw = new StreamWriter(strDst,false, System.Text.Encoding.Default);
			sw.WriteLine("Limit " + strEnableLimit);			
			foreach(string strLine in strReqArray)
			{
				sw.WriteLine(strLine);
			}
			
			sw.Flush();
			sw.Close();	
		}

		/// <summary>
		/// Reads the registry value once per instance and reuses it afterwards. If the read fails,
		/// bAlreadyRead stays false, so the current call returns false and the next call tries
		/// again.
		/// </summary>
		public bool IsFelica424Disable()
		{
			int nRet = 0;

			try
			{
				if(!bAlreadyRead)
				{
					RegistryKey RRegKey;
					RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveSecurity",false);
					nFelica424Disable =  (int)RRegKey.GetValue("Felica424Disable");
					RRegKey.Close();
					bAlreadyRead = true;
				}
				nRet = nFelica424Disable;
			}
			catch
			{}
			if(nRet>0)
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Sets Instl to 0 on every subkey of SOFTWARE\Apps whose name contains strPath as a
		/// case-sensitive substring, so one call can reset several entries. The subkey names are
		/// collected and the parent closed before any write. A missing Apps key returns quietly,
		/// while write errors propagate.
		/// </summary>
		public void DeleteInstallInfoEx(string strPath)
		{
			RegistryKey RRegKey;
			RRegKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Apps");
			if(RRegKey==null)
				return ;


			string[] strName = RRegKey.GetSubKeyNames();

			RRegKey.Close();

			foreach(string strValue in strName)
			{
				if(0 <= strValue.IndexOf(strPath))
				{
					RRegKey = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Apps\" + strValue);
					RRegKey.SetValue("Instl", 0, RegistryValueKind.DWord);
					RRegKey.Flush();
					RRegKey.Close();
				}
			}
		}		


	}
}
