/*
 * Scales Windows Forms layouts designed for a 240-wide portrait (or 320-wide landscape) screen to
 * the device's real primary screen, and wraps a native helper library for message boxes, log
 * output and font adjustment. The scale factors and default font size are computed once, when the
 * class is first used, from the primary screen bounds. RecalcLayout, RecalcLayout2, DrawBitmp and
 * ApplyFormRects all multiply design-time coordinates by those factors. GetPlatform detects and
 * caches the platform, and the layout and font methods act only when it reports WindowsCE.
 * SetBaseFont changes the font that later RecalcLayout calls apply.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Text;


namespace CBaseWndCs
{
	public class CBaseCommon
	{
		//スクリーン解像度(フォント適正化用)
		public const int SCREEN_RESOLUSION_QVGA = 0;	//240×320
		public const int SCREEN_RESOLUSION_VGA  = 1;	//480×640
		public const int SCREEN_RESOLUSION_WVGA = 2;	//480×800

		//ログ出力時のアクション
		public const string MOLOG_EXEC_START = "START";
		public const string MOLOG_EXEC_END   = "END";
		public const string MOLOG_EXEC_ERROR = "ERROR";

		// ログ出力時の情報タイプ
        public const uint MOLOG_EVENT_OS = 0x00000000;
        public const uint MOLOG_EVENT_DRIVER = 0x00000001;
        public const uint MOLOG_EVENT_BOOT = 0x00000002;
        // ログ出力時の目的
        public const uint MOLOG_EVENT_INFO = 0x00000000;	//ドキュメントのログ情報
        public const uint MOLOG_EVENT_START = 0x00000001;	//ドキュメントのログ情報(ジョブ開始)
        public const uint MOLOG_EVENT_END = 0x00000002;	//ドキュメントのログ情報(ジョブ正常終了)
        public const uint MOLOG_EVENT_ABORT = 0x00000004;	//ドキュメントのログ情報(ジョブ中断終了)
        public const uint MOLOG_EVENT_MESSAGE = 0x00000008;	//ドキュメントのログ情報(ジョブinfo情報)
        // ログ出力時のログの種類
        public const uint MOLOG_ATTR_INFO = 0x00000049;	//情報
        public const uint MOLOG_ATTR_WARN = 0x00000057;	//警告
        public const uint MOLOG_ATTR_ERROR = 0x00000045;	//エラー
        public const uint MOLOG_ATTR_SUCCESS = 0x00000053;	//成功
        public const uint MOLOG_ATTR_FAIL = 0x00000046;	//失敗

		//フォント情報
		private const int DEF_FONTSIZE    = 9;		//デフォルトフォントサイズ
		/// <summary>
		/// These feed the scaling math. DEF_BASEUNIT_X / 4 and DEF_BASEUNIT_Y / 8 both give 1.75,
		/// which the scale functions truncate to 1. DEF_LOGPIXELS_Y converts points to pixels at 96
		/// pixels per 72 points.
		/// </summary>
		private const int DEF_BASEUNIT_X  = 7;		// デフォルト文字幅
		private const int DEF_BASEUNIT_Y  = 14;		// デフォルト文字高さ
		private const int DEF_LOGPIXELS_Y = 96;		// DPI

		//スクリーン解像度
		private const int QVGA_WIDTH  = 240;
		/// <summary>
		/// This is the reference design size. The landscape pair swaps the dimensions, so the base
		/// width is 320 whenever the screen is wider than it is tall.
		/// </summary>
		private const int QVGA_HEIGHT = 320;
		private const int QVGA_LANDSCAPE_WIDTH  = 320;
		private const int QVGA_LANDSCAPE_HEIGHT = 240;



		//--- プラットフォームの取得処理 ---
		public enum Platform
		{
			PocketPC,
			WindowsCE,
			Smartphone,
			Win32NT,
			Win32S,
			Win32Windows,
			Unknown
		}


		// スクリーン解像度算出
		[DllImport("CBaseWnd", SetLastError=true)]
		private static extern int CBaseGetScreenResolusion();
		
		[DllImport("CBaseWnd", SetLastError=true)]
		private static extern bool CBaseAdjustCtrlFont(IntPtr hCtrlWnd);
		
		[DllImport("CBaseWnd", SetLastError=true)]
		private static extern int  CBaseMessageBox(IntPtr hWnd, string lpText, string lpCaption, uint uType);
		[DllImport("CBaseWnd", SetLastError=true)]
		private static extern void CBaseSetMoLogBaseInfo(string lpszHost, string lpszTerminal, string pszUserName);
		[DllImport("CBaseWnd", SetLastError=true)]
		private static extern bool CBasePrintMoLog(
            uint dwEventID, 
            uint dwLogAttr, 
            string lpszSrc, 
            string lpszJobName, 
            string lpszMessage, 
            uint iValue );
		[DllImport("CBaseWnd", SetLastError=true)]
		private static extern bool CBaseGetAppVersion(string lpszAppName, string lpszVersion);

		[DllImport("coredll.dll")]
		public static extern int GetSystemMetrics(int nIndex);
		[DllImport("coredll.dll")]
		private static extern bool SystemParametersInfo ( 
			uint uiAction,
			uint uiParam,
			StringBuilder pvParam,
            uint fWinIni );
		
		/// <summary>
		/// Action code passed to SystemParametersInfo in GetPlatform to read the Windows CE
		/// platform type as text.
		/// </summary>
		private static uint SPI_GETPLATFORMTYPE = 257;

		/// <summary>
		/// Fixed for the life of the process, because it is computed during static initialization
		/// from the primary screen. Portrait 480×640 gives 2.0 on both axes; 240×320 gives 1.0.
		/// </summary>
		private static float m_fScreenMagX = CBaseCommon.GetScreenResolusionMagX();	// X倍率
		private static float m_fScreenMagY = CBaseCommon.GetScreenResolusionMagY();	// Y倍率

		/// <summary>
		/// SCREEN_RESOLUSION_QVGA is 0 here, which is below 1 and so selects the 9-point default.
		/// That yields 12 on a 240-wide screen and 24 on a 480-wide one.
		/// </summary>
		private static int m_iFontSize = CBaseCommon.GetFontPointSize(CBaseCommon.SCREEN_RESOLUSION_QVGA);	// フォントサイズ
		private static string m_szFontType = "MS UI Gothic";											// フォントタイプ

		/// <summary>
		/// Unknown also serves as the "not yet detected" marker for GetPlatform's cache.
		/// </summary>
		private static Platform m_platform = Platform.Unknown;		// platform
 

		/// <summary>スクリーン解像度算出</summary>
		/// <returns>解像度を示す整数 QVGA=0,VGA=1,WVGA=2で定義されている</returns>
		public static int GetScreenResolusion()
		{
			return CBaseGetScreenResolusion();
		}
		/// <summary>SetBaseFont
		///	 設定したいフォント情報をセットする</summary>
		///	<param name="iFontSize">作りたいコントロールに設定する基準フォントサイズ</param>
		///	<param name="szFontType">作りたいコントロールに設定する基準フォント</param>
		///	<returns>void</returns>
		public static void SetBaseFont(int iFontSize, string szFontType)
		{
			// The size goes through the same point-to-pixel and screen conversion as the default,
			// so 9 becomes 12 × width / base width, and 0 or a negative value selects 9. Only
			// later RecalcLayout calls pick up the new values; controls already laid out keep
			// their fonts.
			m_iFontSize = CBaseCommon.GetFontPointSize(iFontSize);
			m_szFontType = szFontType;
		}

		/// <summary>RecalcLayout
		///	 スクリーン解像度に合わせてフォームと子コントロールの位置・サイズ・フォントを再設定する(Windows CEのみ)</summary>
		///	<param name="lBaseWnd">対象のフォーム</param>
		///	<returns>void</returns>
		public static void RecalcLayout (Control lBaseWnd)
		{
			int x,y,w,h;
			// Any exception ends the resize silently, so a failure part-way can leave some
			// controls scaled and others not.
			try
			{			
				// Windows CEの場合のみリサイズを行う
				if (Platform.WindowsCE != GetPlatform())
				{
					// Returning here also covers Pocket PC and Smartphone devices, because
					// GetPlatform reports those separately from WindowsCE.
					return;
				}

				// 起動時フォームの位置の設定
				x = (int)(lBaseWnd.Location.X * m_fScreenMagX);
				y = (int)(lBaseWnd.Location.Y * m_fScreenMagY);

				// フォームのサイズの設定
				w = (int)(lBaseWnd.Size.Width * m_fScreenMagX);
				h = (int)(lBaseWnd.Size.Height * m_fScreenMagY);

				// 高さの調整
				if (m_fScreenMagY > 1.0)
				{
					// When the vertical factor exceeds 1, the form also grows by system metric 4
					// times the excess. A factor of 2.5 adds 1.5 times that metric on top of the
					// scaled height.
					h += (int)(CBaseCommon.GetSystemMetrics(4) * ( m_fScreenMagY - 1.0f) );
				}

				// サイズ・フォントの設定
				lBaseWnd.Location = new Point(x,y);
				lBaseWnd.Size = new Size(w,h);
				// Uses the base font fields, so SetBaseFont must run before this call for its
				// values to apply.
				lBaseWnd.Font = new Font(m_szFontType,m_iFontSize,FontStyle.Regular);
				
				// Only direct children are scaled here; their nested controls keep their sizes and
				// positions. RecalcLayout2, by contrast, walks the whole tree.
				foreach (Control ctrl in lBaseWnd.Controls)
				{
					if(null != ctrl.Controls)
					{				
						// コントロールサイズ・フォントの再定義
						x = (int)(ctrl.Location.X * m_fScreenMagX);
						y = (int)(ctrl.Location.Y * m_fScreenMagY);
						w = (int)(ctrl.Size.Width * m_fScreenMagX);
						h = (int)(ctrl.Size.Height * m_fScreenMagY);

						// コントロールサイズを調整
						ctrl.Location = new Point(x,y);
						ctrl.Size = new Size(w,h);


						// フォントの再定義
						ctrl.Font = new Font(m_szFontType,m_iFontSize,FontStyle.Regular);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// DrawBitmp
		///	 
		/// 画像をピクチャボックスに設定し、スクリーン倍率に合わせて配置する</summary>
		///	<param name="lWnd">表示先のピクチャボックス</param>
		///	<param name="lBitmap">表示する画像</param>
		///	<param name="iXpos">基準解像度でのX座標</param>
		///	<param name="iYpos">基準解像度でのY座標</param>
		///	<param name="iWidth">基準解像度での幅</param>
		///	<param name="iHeight">基準解像度での高さ</param>
		///	<returns>成功:true/失敗:false</returns>
		public static bool DrawBitmp(PictureBox lWnd, Image lBitmap,
			int iXpos, int iYpos, int iWidth, int iHeight)
		{
			bool retval = false;
			try
			{
				lWnd.Image = lBitmap;
				// Coordinates are given in the reference layout and scaled like RecalcLayout.
				// StretchImage makes the bitmap fill the scaled box, so 100×50 on a 2.0 screen
				// becomes 200×100. Any exception returns false, possibly after the image has
				// already been assigned.
				lWnd.Location = new Point((int)(iXpos * m_fScreenMagX),(int)(iYpos * m_fScreenMagY));
				lWnd.SizeMode = PictureBoxSizeMode.StretchImage;
				lWnd.Size = new Size((int)(iWidth * m_fScreenMagX),(int)(iHeight * m_fScreenMagY));
				retval = true;
			}
			catch (Exception)
			{
			}
			return retval;
		}

		public static bool AdjustCtrlFont(IntPtr hCtrlWnd)
		{
			// Off Windows CE the native call is skipped and success is reported, so callers can
			// invoke this unconditionally.
			if (Platform.WindowsCE != GetPlatform())
			{
				return true;
			}
			return CBaseAdjustCtrlFont(hCtrlWnd);
		}

		public static void SetCtrlFontSize(Control lCtrlWnd, int iFontSize)
		{
			try
			{
				if (Platform.WindowsCE != GetPlatform())
				{
					return;
				}
				if (null == lCtrlWnd)
				{
					return;
				}

				// iFontSize is converted the same way as in SetBaseFont, so 0 gives the 9-point
				// default scaled to the screen. Null controls, other platforms and exceptions are
				// all ignored silently.
				lCtrlWnd.Font = new Font(m_szFontType,GetFontPointSize(iFontSize),FontStyle.Regular);
			}
			catch(System.Exception)
			{
			}
		}

		/// <summary>
		/// MessageBox
		///	
		/// メッセージボックスの様に表示される独自ウィンドウを返す</summary>
		///	<param name="hWnd">メッセージボックスのオーナーウィンドウのハンドル</param>
		///	<param name="lpText">表示する文字列</param>
		///	<param name="lpCaption">メッセージボックスのウィンドウタイトル</param>
		///	<param name="button">表示するボタン</param>
		///	<param name="icon">作成するアイコンの指定</param>
		///	<returns>ユーザーが選択したボタンの値</returns>
		public static DialogResult MessageBox(IntPtr hWnd, string lpText, string lpCaption, MessageBoxButtons button, MessageBoxIcon icon)
		{
			DialogResult retval;
			// Builds the native type word from button and icon values matching the Win32 MB_
			// flags. Enum values not listed add nothing, so YesNo with Question gives 0x24 and OK
			// with None gives 0.
			uint type = 0;

			// ボタンタイプに付いて
			switch (button)
			{
				case MessageBoxButtons.OK:
					type |= 0x00000000;
					break;
				case MessageBoxButtons.OKCancel:
					type |= 0x00000001;
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					type |= 0x00000002;
					break;
				case MessageBoxButtons.YesNoCancel:
					type |= 0x00000003;
					break;
				case MessageBoxButtons.YesNo:
					type |= 0x00000004;
					break;
				case MessageBoxButtons.RetryCancel:
					type |= 0x00000005;
					break;
			}

			// アイコンタイプに付いて
			switch (icon)
			{
				case MessageBoxIcon.Question:
					type |= 0x00000020;
					break;
				case MessageBoxIcon.Information:
					type |= 0x00000040;
					break;
				case MessageBoxIcon.Warning:
					type |= 0x00000030;
					break;
				case MessageBoxIcon.Error:
					type |= 0x00000010;
					break;
			}

			// The native result is mapped from the Win32 dialog return IDs 1 to 7. Any other
			// value, including 0, yields DialogResult.None.
			switch (CBaseMessageBox(
									hWnd,
									lpText,
									lpCaption,
									type))
			{
				case 1:
					retval = DialogResult.OK;
					break;
				case 2:
					retval = DialogResult.Cancel;
					break;
				case 3:
					retval = DialogResult.Abort;
					break;
				case 4:
					retval = DialogResult.Retry;
					break;
				case 5:
					retval = DialogResult.Ignore;
					break;
				case 6:
					retval = DialogResult.Yes;
					break;
				case 7:
					retval = DialogResult.No;
					break;
				default:
					retval = DialogResult.None;
					break;
			}

			return retval;
 		}

		/// <summary>
		/// SetMoLogBaseInfo
		///	
		/// ログ出力時に格納する固定文字列の設定</summary>
		/// <param name="lpszHost">ホスト名</param>
		/// <param name="lpszTerminal">端末情報</param>
		/// <param name="pszUserName">ユーザー名</param>
		/// <returns>void</returns>
		public static void SetMoLogBaseInfo(string lpszHost, string lpszTerminal,string pszUserName)
		{
			CBaseSetMoLogBaseInfo(lpszHost, lpszTerminal, pszUserName);
		}

		/// <summary>
		/// PrintMoLog
		///	
		/// ログ出力処理を行う</summary>
		/// <param name="dwEventID"></param>
		/// <param name="dwLogAttr"></param>
		/// <param name="lpszSrc"></param>
		/// <param name="lpszJobName"></param>
		/// <param name="lpszMessage"></param>
		/// <param name="iValue"></param>
		/// <remarks>
		/// 詳細は開発規約 ２.I/Fに記載
		/// </remarks>
		public static bool PrintMoLog(
            uint dwEventID, 
            uint dwLogAttr, 
            string lpszSrc, 
            string lpszJobName, 
            string lpszMessage, 
            uint iValue )
		{
			// Arguments pass straight to the native logger. The MOLOG_EVENT and MOLOG_ATTR
			// constants above are the values meant for dwEventID and dwLogAttr.
			return CBasePrintMoLog( dwEventID, dwLogAttr, lpszSrc, lpszJobName, lpszMessage, iValue );
		}

		/// <summary>
		/// GetPlatform
		///	
		/// プラットフォームの取得</summary>
		/// <returns>取得したプラットフォーム(取得失敗時はUnknown)</returns>
		public static Platform GetPlatform()
		{
			// The result is cached after the first successful detection. If the OS matches none of
			// the cases, m_platform stays Unknown and detection reruns on every call.
			if (m_platform != Platform.Unknown)
			{
				return m_platform;
			}

			try
			{
				switch(Environment.OSVersion.Platform)
				{
					case PlatformID.Win32NT:
						m_platform = Platform.Win32NT;
						break;
					case PlatformID.Win32S:
						m_platform = Platform.Win32S;
						break;
					case PlatformID.Win32Windows:
						m_platform = Platform.Win32Windows;
						break;
					case PlatformID.WinCE:
						m_platform = Platform.WindowsCE;

						StringBuilder lpszPlatform = new StringBuilder(200);

						SystemParametersInfo ( SPI_GETPLATFORMTYPE, 200, lpszPlatform, 0);
						
						string szTmp;
						szTmp = lpszPlatform.ToString();
                        // The type string refines a Windows CE result with a case-sensitive
                        // comparison. Any other text, or an empty buffer after a failed call,
                        // keeps WindowsCE.
                        switch (szTmp)
                        {
                            case "PocketPC":
                                m_platform = Platform.PocketPC;
                                break;
                            case "SmartPhone":
                                m_platform = Platform.Smartphone;
                                break;
						}
						break;
				}
			}
			catch (Exception)
			{
				// Discards any partial result so that detection is tried again on the next call.
				m_platform = Platform.Unknown;
			}

			return m_platform;
		}

		/// <summary>
		/// GetAppVersion
		///	
		/// アプリケーションバージョンの取得</summary>
		/// <param name="lpszVersion">取得結果格納先</param>
		/// <returns>成功:true/失敗:false</returns>
		public static bool GetAppVersion(ref string lpszVersion)
		{
			bool bRet = false;
			string wkVersion;
			int wkPos;
			
			// アセンブリクラスから、バージョン情報の文字列を取得
			wkVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();

			// 末尾の「.」以降を削る
			wkPos = wkVersion.LastIndexOf(".");
			if (wkPos > 0)
			{
				lpszVersion = wkVersion.Substring(0, wkPos);
				bRet = true;
			}
			return bRet;
		}

		/// <summary>
		/// GetScreenResolusionMagX
		/// スクリーンの解像度取得から求めて、基準解像度から、X座標のスケール値を算出する
		/// （主に、QVGA→VGAへの拡大倍率取得に使用するが、ユーザー任意の解像度に対応可能）
		/// </summary>
		/// <returns>基準解像度からの、X座標のスケール値</returns>
		private static float GetScreenResolusionMagX()
		{
			int iWidth, iHeight, iResolution, iBaseWidth;

			iWidth  = Screen.PrimaryScreen.Bounds.Width;
			iHeight = Screen.PrimaryScreen.Bounds.Height;

			// Orientation picks the base width: 240 in portrait, 320 in landscape.
			if (iWidth < iHeight)
			{
				iResolution = QVGA_WIDTH;
			}
			else
			{
				iResolution = QVGA_LANDSCAPE_WIDTH;
			}
			
			// (文字幅 / 4) * ( スクリーンの実幅 / QVGA幅 )
			iBaseWidth = 4;
			// MulDiv(1, 7, 4) is 1.75 and the int cast truncates it to 1, so the factor reduces to
			// screen width / base width. For example, 480 / 240 = 2.0 on a portrait VGA screen.
			return CBaseCommon.MulDiv(
				(int)CBaseCommon.MulDiv(1, DEF_BASEUNIT_X, iBaseWidth),
				iWidth , iResolution);
		}


		/// <summary>
		/// GetScreenResolusionMagY
		/// スクリーンの解像度取得から求めて、基準解像度から、Y座標のスケール値を算出する
		/// （主に、QVGA→VGAへの拡大倍率取得に使用するが、ユーザー任意の解像度に対応可能）
		/// </summary>
		/// <returns>基準解像度からの、Y座標のスケール値</returns>
		private static float GetScreenResolusionMagY()
		{
			int iWidth, iHeight, iResolution, iBaseHeight;

			iWidth  = Screen.PrimaryScreen.Bounds.Width;
			iHeight = Screen.PrimaryScreen.Bounds.Height;

			if (iWidth < iHeight)
			{
				iResolution = QVGA_HEIGHT;
			}
			else
			{
				iResolution = QVGA_LANDSCAPE_HEIGHT;
			}

			// (文字高さ / 8) * ( スクリーンの実高さ / QVGA高さ )
			iBaseHeight = 8;
			// Same reduction as the X factor: 14 / 8 = 1.75 truncates to 1, leaving height / base
			// height. For example, 800 / 320 = 2.5 on a portrait 480×800 screen.
			return CBaseCommon.MulDiv(
				(int)CBaseCommon.MulDiv(1, DEF_BASEUNIT_Y, iBaseHeight),
				iHeight , iResolution);
		}

		/// <summary>
		/// Converts a point size to pixels at 96 DPI, then scales by screen width over base width,
		/// truncating at both steps. For example, 9 gives 9 × 96 / 72 = 12, then 12 × 480 / 240 =
		/// 24 in portrait, or 12 × 640 / 320 = 24 in landscape.
		/// </summary>
		private static int GetFontPointSize(int liFontSize)
		{
			int iWidth, iHeight, iResolution, nPointSize, nFontSize;

			iWidth  = Screen.PrimaryScreen.Bounds.Width;
			iHeight = Screen.PrimaryScreen.Bounds.Height;

			if (iWidth < iHeight)
			{
				iResolution = QVGA_WIDTH;
			}
			else
			{
				iResolution = QVGA_LANDSCAPE_WIDTH;
			}

			// (PointSize * DEF_LOGPIXELS_Y / 72)
			if (liFontSize >= 1)
			{
				nFontSize = liFontSize;
			}
			else
			{
				nFontSize = DEF_FONTSIZE;
			}
			nPointSize = (int)CBaseCommon.MulDiv(nFontSize, DEF_LOGPIXELS_Y, 72);
			return (int)CBaseCommon.MulDiv(nPointSize, iWidth, iResolution);
		}
		/// <summary>
		/// The arithmetic is done in float, so the product cannot overflow int. Every caller passes
		/// a constant nonzero divisor.
		/// </summary>
		private static float MulDiv(
			int lParam1,
			int lParam2,
			int lParam3)
		{
			return (((float)lParam1 * lParam2) / lParam3);
		}

		private static ushort LOWORD(int liValue)
		{
			return (ushort)(liValue);
		}
		private static ushort HIWORD(int liValue)
		{
			return (ushort)((liValue >> 16) & 0xFFFF);
		}

		/// <summary>
		/// Records the bounds of ctrl and then of each descendant, in depth-first pre-order.
		/// ApplyFormRects walks the tree in the same order, so list index n always belongs to the
		/// same control.
		/// </summary>
		private static void GatherFormRects(Control ctrl, ref ArrayList rectList)
		{
			Rectangle r = new Rectangle(ctrl.Left, ctrl.Top,ctrl.Width, ctrl.Height);
			rectList.Add(r);
			foreach (Control c in ctrl.Controls)
			{
				GatherFormRects(c, ref rectList);
			}             
		}
		private static void ApplyFormRects(Control ctrl, ref ArrayList rectList, ref int idx)
		{
			// Reading Handle creates the native window if it does not exist yet. RecalcLayout2
			// only reaches this on WindowsCE.
			CBaseAdjustCtrlFont(ctrl.Handle);
			// Uses the snapshot rather than the live bounds, so each control is scaled from its
			// original bounds even after its parent has already been resized.
			Rectangle r = (Rectangle)rectList[idx++];
			ctrl.Left = (int)(m_fScreenMagX * r.Left);
			ctrl.Top = (int)(m_fScreenMagY * r.Top);
			ctrl.Width = (int)(m_fScreenMagX * r.Width);
			ctrl.Height = (int)(m_fScreenMagY * r.Height);

			foreach(Control c in ctrl.Controls)
			{
				ApplyFormRects(c, ref rectList, ref idx);
			} 
		}
		/// <summary>
		/// Scales the whole control tree, including nested children, from a snapshot taken before
		/// any change. Returns true without doing anything off Windows CE, and false if any step
		/// throws.
		/// </summary>
		public static bool RecalcLayout2(Control ctrl)
		{
			bool bRet = true;

			if (Platform.WindowsCE != GetPlatform())
			{
				return bRet;
			}
			try
			{
				int  idx = 0;
				ArrayList buf = new ArrayList();
				// SuspendLayout is paired with ResumeLayout in finally, so layout resumes even
				// when gathering or applying fails.
				ctrl.SuspendLayout();
				GatherFormRects(ctrl, ref buf);
				ApplyFormRects(ctrl, ref buf, ref idx);
			} 
			catch
			{
				bRet = false;
			}
			finally
			{
				ctrl.ResumeLayout();
			}
			return bRet;
		}
	}
}
