using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using System.Collections;
using System.Runtime.InteropServices;

using CBaseWndCs;

namespace CBaseWndCs
{
    /// <summary>
    /// Screen-scaling helpers for forms laid out at QVGA size, plus wrappers around the native
    /// CBaseWnd library. All state is static and shared by every form in the process.
    /// </summary>
    public class CBaseCommon
    {
        [DllImport("coredll.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("coredll.dll")]
        private static extern bool SystemParametersInfo(
            uint uiAction,
            uint uiParam,
            StringBuilder pvParam,
            uint fWinIni);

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

        private static uint SPI_GETPLATFORMTYPE = 257;

        /// <summary>
        /// Computed once, when the type is first used, from the primary screen at that moment. A
        /// later rotation does not update these factors or the font size.
        /// </summary>
        private static float m_fScreenMagX = GetScreenResolusionMagX();
        private static float m_fScreenMagY = GetScreenResolusionMagY();
        /// <summary>
        /// Starts at the 9pt default scaled to the screen. SetBaseFont replaces it for later layout
        /// calls.
        /// </summary>
        private static int m_iFontSize = GetFontPointSize(0);
        private static string m_szFontType = "MS UI Gothic";
        /// <summary>
        /// Unknown doubles as "not yet detected", and GetPlatform fills it in lazily.
        /// </summary>
        private static CBaseCommon.Platform m_platform = CBaseCommon.Platform.Unknown;

        //Menber Variable

        //Const
        public const int SCREEN_RESOLUSION_QVGA = 0;
        public const int SCREEN_RESOLUSION_VGA = 1;
        public const int SCREEN_RESOLUSION_WVGA = 2;
        //
        private const int DEF_FONTSIZE = 9;
        private const int DEF_BASEUNIT_X = 7;
        private const int DEF_BASEUNIT_Y = 14;
        private const int DEF_LOGPIXELS_Y = 96;
        private const int QVGA_WIDTH = 240;
        private const int QVGA_HEIGHT = 320;
        private const int QVGA_LANDSCAPE_WIDTH = 320;
        private const int QVGA_LANDSCAPE_HEIGHT = 240;
        //
        // 画面解像度取得
        [DllImport("CBaseWnd", EntryPoint = "CBaseGetScreenResolusion", SetLastError = true)]
        private static extern int CBaseGetScreenResolusion();

        // Form Control Font Size Adjust
        [DllImport("CBaseWnd", EntryPoint = "CBaseAdjustCtrlFont", SetLastError = true)]
        private static extern bool CBaseAdjustCtrlFont(IntPtr hCtrlWnd);

        // 独自のMessageBoxのハンドル
        [DllImport("CBaseWnd", EntryPoint = "CBaseMessageBox", SetLastError = true)]
        private static extern int CBaseMessageBox(IntPtr hWnd, string lpText, string lpCaption, uint uType);

        // MoLog:ログ書き込み情報セット
        [DllImport("CBaseWnd", EntryPoint = "CBaseSetMoLogBaseInfo", SetLastError = true)]
        private static extern void CBaseSetMoLogBaseInfo(string lpszHost, string lpszTerminal, string pszUserName);
        // MoLog:ログ書き込み
        [DllImport("CBaseWnd", EntryPoint = "CBasePrintMoLog", SetLastError = true)]
        private static extern bool CBasePrintMoLog(uint dwEventID, uint dwLogAttr, string lpszSrc, string lpszJobName, string lpszMessage, uint iValue);
        // GetAppVersion
        [DllImport("CBaseWnd", EntryPoint = "CBaseGetAppVersion", SetLastError = true)]
        private static extern bool CBaseGetAppVersion(string lpszAppName, string lpszVersion);


        #region アプリケーション毎に変更が必要な箇所
        // MoLog:ログのイベントID：どのログ出力かを識別するために使用
        public const uint MOLOG_EVENT_OS      = 0x00000000;
        public const uint MOLOG_EVENT_DRIVER  = 0x00000001;
        public const uint MOLOG_EVENT_BOOT    = 0x00000002;

        // MoLog:ログのイベントシーケンス:ログの区分け毎に使用 アプリケーション毎に適時定義
        public const uint MOLOG_EVENT_INFO    = 0x00000000;
        public const uint MOLOG_EVENT_START   = 0x00000001;
        public const uint MOLOG_EVENT_END     = 0x00000002;
        public const uint MOLOG_EVENT_ABORT   = 0x00000004;
        public const uint MOLOG_EVENT_MESSAGE = 0x00000008;
        #endregion

        //
        // MoLog:ログ出力属性
        //
        public const uint MOLOG_ATTR_INFO     = 0x00000049;  
        public const uint MOLOG_ATTR_WARN     = 0x00000057;
        public const uint MOLOG_ATTR_ERROR    = 0x00000045;
        public const uint MOLOG_ATTR_SUCCESS  = 0x00000053;
        public const uint MOLOG_ATTR_FAIL     = 0x00000046;
        //
        // MoLog:メッセージ
        //
        public const string MOLOG_EXEC_START  = "START";
        public const string MOLOG_EXEC_END    = "END";
        public const string MOLOG_EXEC_ERROR  = "ERROR";


        public static int GetScreenResolusion()
        {
            return CBaseGetScreenResolusion();
        }

        //
        // Base Function
        //
        public static void SetBaseFont(int iFontSize, string szFontType)
        {
            // Affects only controls laid out after this call; fonts already applied stay as they
            // are. A size below 1 falls back to the 9pt default.
            m_iFontSize = GetFontPointSize(iFontSize);
            m_szFontType = szFontType;
        }


        /// <summary>
        /// Scales a form and its direct children from QVGA coordinates to the current screen. It is
        /// not idempotent: each call multiplies the current bounds again, so call it once per form.
        /// </summary>
        public static void RecalcLayout(Control lBaseWnd)
        {
            try
            {

                // Windows CE 以外は何もしない
                if (Platform.WindowsCE != GetPlatform())
                {
                    // Only Platform.WindowsCE gets past here. Devices detected as PocketPC or
                    // Smartphone also return, because GetPlatform reports those values instead.
                    return;
                }

                int ix, iy, iWidth, iHeight;
                //
                ix = (int)(lBaseWnd.Location.X * m_fScreenMagX);
                iy = (int)(lBaseWnd.Location.Y * m_fScreenMagY);

                iWidth = (int)(lBaseWnd.Size.Width * m_fScreenMagX);

                iHeight = (int)(lBaseWnd.Size.Height * m_fScreenMagY);

                // When magnifying, the height also grows by the extra share of system metric 4.
                // With a factor of 2.0 that metric is added once more.
                if (m_fScreenMagY > 1)
                {
                    iHeight = iHeight + (int)(CBaseCommon.GetSystemMetrics(4) * (m_fScreenMagY - 1));
                }

                //
                lBaseWnd.Location = new Point(ix, iy);
                lBaseWnd.Size = new Size(iWidth, iHeight);
                lBaseWnd.Font = new System.Drawing.Font(m_szFontType, (float)m_iFontSize, FontStyle.Regular);

                // Only direct children are rescaled here, and without the extra height; deeper
                // controls keep their bounds. RecalcLayout2 walks the whole tree.
                foreach (Control c in lBaseWnd.Controls)
                {
                    if (c.Controls != null)
                    {
                        // Recalc
                        ix = (int)(c.Location.X * m_fScreenMagX);
                        iy = (int)(c.Location.Y * m_fScreenMagY);

                        iWidth = (int)(c.Size.Width * m_fScreenMagX);
                        iHeight = (int)(c.Size.Height * m_fScreenMagY);
                        //
                        c.Location = new Point(ix, iy);
                        c.Size = new Size(iWidth, iHeight);

                        c.Font = new System.Drawing.Font(m_szFontType, (float)m_iFontSize, FontStyle.Regular);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        // ビットマップを描画する
        public static bool DrawBitmp(PictureBox lWnd, Image lBitmap, int iXpos, int iYpos, int iWidth, int iHeight)
        {
            // Coordinates are in QVGA units. For example, iXpos 10 with a 2.0 factor places the
            // box at x = 20. Returns false only if setting a property threw.
            bool bRet = false;


            try
            {
                lWnd.Image = lBitmap;
                lWnd.Location = new Point((int)(iXpos * m_fScreenMagX), (int)(iYpos * m_fScreenMagY));
                lWnd.SizeMode = PictureBoxSizeMode.StretchImage;
                lWnd.Size = new Size((int)(iWidth * m_fScreenMagX), (int)(iHeight * m_fScreenMagY));

                bRet = true;
            }
            catch (Exception)
            {
            }

            return bRet;
        }


        // コントロールのフォント等のサイズを、DPIに合わせて調整
        public static bool AdjustCtrlFont(IntPtr hCtrlWnd)
        {
            // Off Windows CE the native adjustment is skipped and success is reported.
            if (Platform.WindowsCE != GetPlatform())
            {
                return true;
            }

            return CBaseAdjustCtrlFont(hCtrlWnd);
        }

        // コントロールのフォントの大きさを指定
        public static void SetCtrlFontSize(Control lCtrlWnd, int iFontSize)
        {
            try
            {

                // Windows CE 以外は何もしない
                if (Platform.WindowsCE != GetPlatform())
                {
                    // サイズ調整
                    return;
                }

                if (lCtrlWnd == null)
                {
                    return;
                }

                // An iFontSize below 1 uses the 9pt default. The result is scaled like every other
                // font here, e.g. 9pt gives 12 on a 240-wide portrait screen.
                lCtrlWnd.Font = new System.Drawing.Font(m_szFontType, (float)GetFontPointSize(iFontSize), FontStyle.Regular);
            }
            catch (Exception)
            {
            }
        }

        // 独自のMessageBox
        public static DialogResult MessageBox(IntPtr hWnd, string lpText, string lpCaption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            DialogResult result;
            // Button and icon choices are OR'd into one style word. Values not listed add nothing,
            // so an unknown button set behaves as OK and an unknown icon as none.
            uint uType = 0;
            // MessageBoxの種類の設定
            switch (button)
            {
                case (MessageBoxButtons.OK):
                    uType |= 0x00000000;
                    break;
                case (MessageBoxButtons.OKCancel):
                    uType |= 0x00000001;
                    break;
                case (MessageBoxButtons.AbortRetryIgnore):
                    uType |= 0x00000002;
                    break;
                case (MessageBoxButtons.RetryCancel):
                    uType |= 0x00000005;
                    break;
                case (MessageBoxButtons.YesNo):
                    uType |= 0x00000004;
                    break;
                case (MessageBoxButtons.YesNoCancel):
                    uType |= 0x00000003;
                    break;
                default:
                    break;
            }

            // メッセージの種類の設定(MB_ICON〜)
            switch(icon)
            {
                case (MessageBoxIcon.Stop):
                    uType |= 0x00000010;
                    break;
                case (MessageBoxIcon.Question):
                    uType |= 0x00000020;
                    break;
                case (MessageBoxIcon.Exclamation):
                    uType |= 0x00000030;
                    break;
                case (MessageBoxIcon.Asterisk):
                    uType |= 0x00000040;
                   break;
                default:
                    break;
            }

            // Any return code not listed, including 0, is reported as DialogResult.None.
            switch (CBaseMessageBox(hWnd, lpText, lpCaption, uType))
            {
                case 1:
                    result = DialogResult.OK;
                    break;
                case 2:
                    result = DialogResult.Cancel;    
                    break;
                case 3:
                    result = DialogResult.Abort;
                    break;
                case 4:
                    result = DialogResult.Retry;
                    break;
                case 5:
                    result = DialogResult.Ignore;
                    break;
                case 6:
                    result = DialogResult.Yes;
                    break;
                case 7:
                    result = DialogResult.No;
                    break;
                default:
                    result = DialogResult.None;
                    break;
            }

            return result;
        }

        // MoLog:ログ書き込み情報セット
        public static void SetMoLogBaseInfo(string lpszHost, string lpszTerminal, string pszUserName)
        {
            CBaseSetMoLogBaseInfo(lpszHost, lpszTerminal, pszUserName);
        }
        // MoLog:ログ書き込み
        public static bool PrintMoLog(uint dwEventID, uint dwLogAttr, string lpszSrc, string lpszJobName, string lpszMessage, uint iValue)
        {
            return CBasePrintMoLog(dwEventID, dwLogAttr, lpszSrc, lpszJobName, lpszMessage, iValue);
        }

        // アプリケーション Version取得
        public static bool GetAppVersion(ref string lpszVersion)
        {
            bool bRet = false;
            string szVersion;

            szVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            int i = szVersion.LastIndexOf(".");
            if (i > 0)
            {
                lpszVersion = szVersion.Substring(0, i);
                bRet = true;
            }

            return bRet;
        }

        /// <summary>
        /// The result is cached in m_platform and only Unknown triggers detection. A platform that
        /// is not matched, or whose detection threw, is therefore retried on every call.
        /// </summary>
        public static Platform GetPlatform()
        {
            if (m_platform != Platform.Unknown)
            {
                return m_platform;
            }

            try
            {
                switch (Environment.OSVersion.Platform)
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
                        {
                            m_platform = Platform.WindowsCE;
                            // The platform type string decides PocketPC versus Smartphone. The
                            // match is case-sensitive, and any other string leaves WindowsCE.
                            StringBuilder pvParam = new StringBuilder(200);
                            // WinCE APIにてPocketPCかSmartphoneかを判別
                            SystemParametersInfo(SPI_GETPLATFORMTYPE, 200, pvParam, 0);
                            string strPlatform = pvParam.ToString();

                            switch (strPlatform)
                            {
                                case "PocketPC":
                                    m_platform = Platform.PocketPC;
                                    break;
                                case "SmartPhone":
                                    m_platform = Platform.Smartphone;
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception)
            {
                m_platform = Platform.Unknown;
            }

            return m_platform;
        }

        //
        // 画面解像度取得
        //
        private static float GetScreenResolusionMagX()
        {
            // The base is 240 wide in portrait and 320 in landscape, the QVGA design size of the
            // layouts.
            int        cx, cy, nBase, nCreen;
            //
            cx = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            cy = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            if (cx < cy)
            {
                // portrait
                nBase = QVGA_WIDTH;
            }
            else
            {
                // landscape
                nBase = QVGA_LANDSCAPE_WIDTH;
            }
            //
            nCreen = 4;
            // The inner MulDiv gives 7/4 = 1.75, truncated to 1, so the factor is screen width
            // over base width: 480 px portrait gives 480/240 = 2.0.
            return MulDiv((int)MulDiv(1, DEF_BASEUNIT_X, nCreen), cx, nBase);
        }
        //
        // 画面解像度取得
        //
        private static float GetScreenResolusionMagY()
        {
            int        cx, cy, nBase, nCreen;
            //
            System.Drawing.Rectangle r = System.Windows.Forms.Screen.PrimaryScreen.Bounds;
            cx = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            cy = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            if (cx < cy)
            {
                // portrait
                nBase = QVGA_HEIGHT;
            }
            else
            {
                // landscape
                nBase = QVGA_LANDSCAPE_HEIGHT;
            }
            //
            nCreen = 8;
            // Likewise 14/8 = 1.75 truncates to 1, so the factor is screen height over base
            // height: 640 px portrait gives 640/320 = 2.0.
            return MulDiv((int)MulDiv(1, DEF_BASEUNIT_Y, nCreen), cy, nBase);
        }
        //
        // 画面解像度取得
        //
        private static int GetFontPointSize(int liFontSize)
        {
            // Converts points to pixels at 96 DPI, then scales by screen width against the QVGA
            // base. The result is used directly as a font size.
            int        cx, cy, nBase;
            int        iFontSize;
            //
            cx = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width;
            cy = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Height;
            if (cx < cy)
            {
                // portrait
                nBase = QVGA_WIDTH;
            }
            else
            {
                // landscape
                nBase = QVGA_LANDSCAPE_WIDTH;
            }

            if (liFontSize >= 1)
            {
                iFontSize = liFontSize;
            }
            else
            {
                iFontSize = DEF_FONTSIZE;
            }

            // For example, 10pt gives 10*96/72 = 13.33, truncated to 13; on a 480-wide portrait
            // screen that becomes 26.
            int nVert = (int)MulDiv(iFontSize, DEF_LOGPIXELS_Y, 72);

            return (int)MulDiv(nVert, cx, nBase);
        }
        //
        // 拡大縮小率取得関数
        //
        private static float MulDiv(int lParam1, int lParam2, int lParam3)
        {
            // Float division, so nothing is rounded here; truncation only comes from the callers'
            // int casts.
            return (((float)lParam1 * lParam2) / lParam3);
        }

        private static ushort LOWORD(int liValue)
        {
            return (ushort)liValue;
        }

        private static ushort HIWORD(int liValue)
        {
            return (ushort)((liValue >> 16) & 0xFFFF);
        }

        // フォームが持っている全てのウインドウを子から順にgatherFormRects()を使って
        // 全てrectListにリストアップする
        // ※この流れはapplyFormRects()で全く同じ階層を辿る必要がある
        private static void GatherFormRects(Control ctrl, ref ArrayList rectList)
        {
            // Preorder walk: parent first, then each child depth-first. ApplyFormRects must walk
            // the tree in exactly the same order, because entries are matched only by position.
            Rectangle r = new Rectangle(ctrl.Left, ctrl.Top, ctrl.Width, ctrl.Height);
            rectList.Add(r);
            foreach (Control c in ctrl.Controls)
            {
                GatherFormRects(c, ref rectList);
            }
        }
        // 子から順にgatherFormRects()で取得した四角形のリストを再帰的にapplyFormRects()で
        // 実際の子ウインドウに適用させる
        // ポップアップ表示を親が消す為、子から処理する
        private static void ApplyFormRects(Control ctrl, ref ArrayList rectList, ref int idx)
        {
            // Reading Handle creates the native window if it does not exist yet.
            CBaseAdjustCtrlFont(ctrl.Handle);
            // idx is shared across the recursion, so each control takes the next entry in gather
            // order.
            Rectangle r = (Rectangle)rectList[idx++];
            ctrl.Left = (int)(m_fScreenMagX * r.Left);
            ctrl.Top = (int)(m_fScreenMagY * r.Top);
            ctrl.Width = (int)(m_fScreenMagX * r.Width);
            ctrl.Height = (int)(m_fScreenMagY * r.Height);
            foreach (Control c in ctrl.Controls)
            {
                ApplyFormRects(c, ref rectList, ref idx);
            }
        }

        /// <summary>
        /// Rescales the whole control tree. Every rectangle is captured before any is changed, so
        /// each control is scaled from its own original bounds, not from values altered while its
        /// parent was resized. Returns true without changes off Windows CE, and false if anything
        /// threw.
        /// </summary>
        public static bool RecalcLayout2(Control ctrl)
        {
            bool rc = true;

            // Windows CE 以外は何もしない
            if (Platform.WindowsCE != GetPlatform())
            {
                return rc;
            }


            try
            {
                ctrl.SuspendLayout();
                int start = 0;
                ArrayList rectList = new ArrayList();
                GatherFormRects(ctrl, ref rectList);
                ApplyFormRects(ctrl, ref rectList, ref start);
            }
            catch
            {
                rc = false;
            }
            finally
            {
                // Runs even on failure, so layout is never left suspended.
                ctrl.ResumeLayout();
            }

            return rc;
        }
    }
}
