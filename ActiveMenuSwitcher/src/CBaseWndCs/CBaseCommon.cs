/*
 * Wraps a native helper library and screen measurements to scale WinForms layouts and fonts, show
 * native message boxes, write log entries and report the platform. Scale factors and the default
 * font size are computed once from the primary screen when the type is first used, and the layout
 * and font methods read them. Layout scaling runs only when GetPlatform reports plain WindowsCE.
 * RecalcLayout scales a form and its direct children in one pass. RecalcLayout2 records every
 * nested control's bounds first, then applies the scale in the same depth-first order.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace CBaseWndCs
{
    public class CBaseCommon
    {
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
        /// <summary>
        /// Action code that GetPlatform passes to SystemParametersInfo to read the platform type
        /// string into a 200-character buffer.
        /// </summary>
        static UInt32 SPI_GETPLATFORMTYPE = 257;

        public const int    SCREEN_RESOLUSION_QVGA              = 0; // QVGA
        public const int    SCREEN_RESOLUSION_VGA               = 1; // VGA
        public const int    SCREEN_RESOLUSION_WVGA              = 2; // WVGA

        public const string MOLOG_EXEC_START                    = "START"; 
        public const string MOLOG_EXEC_END                      = "END"; 
        public const string MOLOG_EXEC_ERROR                    = "ERROR"; 

        public const uint   MOLOG_EVENT_OS                      = 0x00000000;
        public const uint   MOLOG_EVENT_DRIVER                  = 0x00000001;
        public const uint   MOLOG_EVENT_BOOT                    = 0x00000002;

        /// <summary>
        /// These event values are distinct single bits (1, 2, 4, 8) and INFO is zero, so they can
        /// be combined with |.
        /// </summary>
        public const uint   MOLOG_EVENT_INFO                    = 0x00000000;
        public const uint   MOLOG_EVENT_START                   = 0x00000001;
        public const uint   MOLOG_EVENT_END                     = 0x00000002;
        public const uint   MOLOG_EVENT_ABORT                   = 0x00000004;
        public const uint   MOLOG_EVENT_MESSAGE                 = 0x00000008;

        public const uint   MOLOG_ATTR_INFO                     = 0x00000049;
        public const uint   MOLOG_ATTR_WARN                     = 0x00000057;
        public const uint   MOLOG_ATTR_ERROR                    = 0x00000045;
        public const uint   MOLOG_ATTR_SUCCESS                  = 0x00000053;
        public const uint   MOLOG_ATTR_FAIL                     = 0x00000046;

        [DllImport("CBaseWnd", SetLastError = true)]
        static extern int CBaseGetScreenResolusion();

        [DllImport("CBaseWnd", SetLastError = true)]
        static extern bool CBaseAdjustCtrlFont(IntPtr hCtrlWnd);

        [DllImport("CBaseWnd", SetLastError = true)]
        static extern int CBaseMessageBox(IntPtr hWnd, string lpText, string lpCaption, uint uType);

        [DllImport("CBaseWnd", SetLastError = true)]
        static extern void CBaseSetMoLogBaseInfo(string lpszHost, string lpszTerminal, string pszUserName);

        [DllImport("CBaseWnd", SetLastError = true)]
        static extern bool CBasePrintMoLog(uint dwEventID, uint dwLogAttr, string lpszSrc, string lpszJobName,
                        string lpszMessage, uint iValue);

        [DllImport("CBaseWnd", SetLastError = true)]
        static extern bool CBaseGetAppVersion(string lpszAppName, string lpszVersion);

        [DllImport("coredll.dll")]
        public static extern int GetSystemMetrics(int nIndex);

        [DllImport("coredll.dll")]
        static extern bool SystemParametersInfo(uint uiAction, uint uiParam, StringBuilder pvParam, uint fWinIni);

        /// <summary>
        /// Base font point size and base units used by the scale calculations. DEF_LOGPIXELS_Y
        /// turns points into pixels at 96 per 72 points.
        /// </summary>
        const int DEF_FONTSIZE      = 9;
        const int DEF_BASEUNIT_X    = 7;
        const int DEF_BASEUNIT_Y    = 14;

        const int DEF_LOGPIXELS_Y   = 96;

        /// <summary>
        /// Reference screen sizes that divide the real screen size. Which one applies depends on
        /// whether the screen is portrait or landscape.
        /// </summary>
        const int QVGA_WIDTH            = 240;
        const int QVGA_HEIGHT           = 320;
        const int QVGA_LANDSCAPE_WIDTH  = 320;
        const int QVGA_LANDSCAPE_HEIGHT = 240;

        

        public static int GetScreenResolusion()
        {
            return CBaseGetScreenResolusion();
        }

        /// <summary>
        /// Computed once at type initialization from the primary screen bounds, so a later change
        /// of orientation or resolution is not reflected.
        /// </summary>
        static float m_fScreenMagX                      = GetScreenResolusionMagX();
        static float m_fScreenMagY                      = GetScreenResolusionMagY();


        /// <summary>
        /// Defaults to GetFontPointSize(0), which is 9 points scaled to the screen. SetBaseFont
        /// replaces it.
        /// </summary>
        static int m_iFontSize                          = GetFontPointSize(0);
        static string m_szFontType                      = "MS UI Gothic";

        /// <summary>
        /// The size goes through GetFontPointSize, so it is screen-scaled and a value below 1
        /// resets it to the default. The new values affect only fonts that RecalcLayout creates
        /// after this call.
        /// </summary>
        public static void SetBaseFont(int iFontSize, string szFontType)
        {
            m_iFontSize             = GetFontPointSize(iFontSize);
            m_szFontType            = szFontType;
        }

        /// <summary>
        /// Scales the form's own bounds and each direct child's bounds by the stored factors, and
        /// gives them the base font. Grandchildren are not touched. Because it multiplies current
        /// values, a second call scales again. Example: with both factors at 2, a child at (10,20)
        /// sized 100x30 becomes (20,40) sized 200x60.
        /// </summary>
        public static void RecalcLayout(Control lBaseWnd)
        {
            try
            {
                // Only plain WindowsCE is scaled. PocketPC and Smartphone are separate results of
                // GetPlatform and return here.
                if (Platform.WindowsCE != GetPlatform())
                    return;

                int x, y, w, h;

                x = (int)(lBaseWnd.Location.X * m_fScreenMagX);
                y = (int)(lBaseWnd.Location.Y * m_fScreenMagY);
                w = (int)(lBaseWnd.Size.Width * m_fScreenMagX);
                h = (int)(lBaseWnd.Size.Height * m_fScreenMagY);
                // When the vertical factor exceeds 1, the height also grows by the system metric
                // at index 4 times the excess. For a factor of 2 and a metric of 26, that adds 26
                // pixels.
                if (1f < m_fScreenMagY)
                    h += (int)(GetSystemMetrics(4)* (m_fScreenMagY - 1f));

                lBaseWnd.Location   = new Point(x, y);
                lBaseWnd.Size       = new Size(w, h);
                lBaseWnd.Font       = new System.Drawing.Font(m_szFontType, m_iFontSize, System.Drawing.FontStyle.Regular);

                foreach (Control ctlBase in lBaseWnd.Controls)
                {
                    if (ctlBase.Controls != null)
                    {
                        x = (int)(ctlBase.Location.X * m_fScreenMagX);
                        y = (int)(ctlBase.Location.Y * m_fScreenMagY);
                        w = (int)(ctlBase.Size.Width * m_fScreenMagX);
                        h = (int)(ctlBase.Size.Height * m_fScreenMagY);

                        ctlBase.Location    = new Point(x, y);
                        ctlBase.Size        = new Size(w, h);
                        ctlBase.Font        = new System.Drawing.Font(m_szFontType, m_iFontSize, System.Drawing.FontStyle.Regular);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to debug output, so the form may be left partly scaled.
                System.Diagnostics.Debug.WriteLine("CBaseCommon: Exception encountered in CBaseCommon::RecalcLayout()! Exception = " + ex.ToString());
            }
        }

        /// <summary>
        /// Shows the image stretched to a box whose position and size are the given values times
        /// the screen factors. Returns false only when a step throws, and any assignments made
        /// before that stay in place.
        /// </summary>
        public static bool DrawBitmp(PictureBox lWnd, Image lBitmap, int iXpos, int iYpos, int iWidth, int iHeight)
        {
            bool bRet   = false;

            try
            {
                lWnd.Image      = lBitmap;
                lWnd.Location   = new Point((int)(iXpos * m_fScreenMagX), (int)(iYpos * m_fScreenMagY));
                lWnd.SizeMode   = PictureBoxSizeMode.StretchImage;
                lWnd.Size       = new Size((int)(iWidth * m_fScreenMagX), (int)(iHeight * m_fScreenMagY));
                bRet            = true;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("CBaseCommon: Exception encountered in CBaseCommon::DrawBitmp()! Exception = " + ex.ToString());
            }

            return bRet;
        }

        /// <summary>
        /// Off WindowsCE the native font adjustment is skipped and success is reported.
        /// </summary>
        public static bool AdjustCtrlFont(IntPtr hCtrlWnd)
        {
            if (Platform.WindowsCE != GetPlatform())
                return true;

            return CBaseAdjustCtrlFont(hCtrlWnd);
        }

        /// <summary>
        /// iFontSize is a point size that is screen-scaled through GetFontPointSize, where values
        /// below 1 mean the default. Null controls and non-WindowsCE platforms are ignored.
        /// </summary>
        public static void SetCtrlFontSize(Control lCtrlWnd, int iFontSize)
        {
            try
            {
                if (Platform.WindowsCE != GetPlatform())
                    return;

                if (null == lCtrlWnd)
                    return;

                lCtrlWnd.Font = new System.Drawing.Font(m_szFontType, GetFontPointSize(iFontSize), System.Drawing.FontStyle.Regular);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("CBaseCommon: Exception encountered in CBaseCommon::SetCtrlFontSize()! Exception = " + ex.ToString());
            }
        }

        /// <summary>
        /// Builds one flags value from a button code and an icon code, calls the native box, and
        /// maps its numeric answer back to DialogResult. OK buttons and unlisted icons such as None
        /// add nothing, and YesNo with Question gives 4 | 0x20 = 0x24. A native result outside 1 to
        /// 7 becomes DialogResult.None.
        /// </summary>
        public static DialogResult MessageBox(IntPtr hWnd, string lpText, string lpCaption, MessageBoxButtons button, MessageBoxIcon icon)
        {
            DialogResult retVal;

            uint lButton    = 0;
            switch (button)
            {
                case MessageBoxButtons.OK:
                    lButton |= 0;
                    break;
                case MessageBoxButtons.OKCancel:
                    lButton |= 1;
                    break;
                case MessageBoxButtons.RetryCancel:
                    lButton |= 5;
                    break;
                case MessageBoxButtons.AbortRetryIgnore:
                    lButton |= 2;
                    break;
                case MessageBoxButtons.YesNo:
                    lButton |= 4;
                    break;
                case MessageBoxButtons.YesNoCancel:
                    lButton |= 3;
                    break;
            }

            switch (icon)
            {
                case MessageBoxIcon.Error:
                    lButton |= 0x00000010;
                    break;
                case MessageBoxIcon.Question:
                    lButton |= 0x00000020;
                    break;
                case MessageBoxIcon.Exclamation:
                    lButton |= 0x00000030;
                    break;
                case MessageBoxIcon.Information:
                    lButton |= 0x00000040;
                    break;
            }

            switch (CBaseMessageBox(hWnd, lpText, lpCaption, lButton))
            {
                case 1:
                    retVal  = DialogResult.OK;
                    break;
                case 2:
                    retVal  = DialogResult.Cancel;
                    break;
                case 3:
                    retVal  = DialogResult.Abort;
                    break;
                case 4:
                    retVal  = DialogResult.Retry;
                    break;
                case 5:
                    retVal  = DialogResult.Ignore;
                    break;
                case 6:
                    retVal  = DialogResult.Yes;
                    break;
                case 7:
                    retVal  = DialogResult.No;
                    break;
                default:
                    retVal  = DialogResult.None;
                    break;
            }
            return retVal;
        }

        public static void SetMoLogBaseInfo(string lpszHost, string lpszTerminal, string pszUserName)
        {
            CBaseSetMoLogBaseInfo(lpszHost, lpszTerminal, pszUserName);
        }

        public static bool PrintMoLog(uint dwEventID, uint dwLogAttr, string lpszSrc, string lpszJobName,
                        string lpszMessage, uint iValue)
        {
            return CBasePrintMoLog(dwEventID, dwLogAttr, lpszSrc, lpszJobName, lpszMessage, iValue);
        }

        public static bool GetAppVersion(ref string lpszVersion)
        {
            bool ret = false;

            String str = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            int index = str.LastIndexOf(".");
            if (index > 0)
            {
                lpszVersion = str.Substring(0, index);
                ret = true;
            }
            return ret;
        }

        /// <summary>
        /// Cached result. Unknown also means not yet detected, so an unrecognized platform or a
        /// failure is detected again on each call.
        /// </summary>
        static Platform m_platform = Platform.Unknown;
        public static Platform GetPlatform()
        {
            try
            {
                if (m_platform != Platform.Unknown) return m_platform;
                switch (System.Environment.OSVersion.Platform)
                {
                    case System.PlatformID.Win32NT:
                        m_platform = Platform.Win32NT;
                        break;
                    case System.PlatformID.Win32S:
                        m_platform = Platform.Win32S;
                        break;
                    case System.PlatformID.Win32Windows:
                        m_platform = Platform.Win32Windows;
                        break;
                    // On CE the type string refines the result. Exact matches of PocketPC or
                    // SmartPhone win, and any other string leaves WindowsCE.
                    case System.PlatformID.WinCE:
                        m_platform = Platform.WindowsCE;
                        StringBuilder sb = new StringBuilder(200);
                        SystemParametersInfo(SPI_GETPLATFORMTYPE, 200, sb, 0);
                        string pfType = sb.ToString();
                        switch (pfType)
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
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine("CBaseCommon: Exception encountered in CBaseCommon::GetPlatform(): " + ex.ToString());
                m_platform = Platform.Unknown;
            }
            return m_platform;
        }

        /// <summary>
        /// Portrait divides the width by 240 and landscape divides it by 320. The unit term 7/4 =
        /// 1.75 truncates to 1, so the factor is the width over the reference: 480x640 gives
        /// 480/240 = 2.0, and 640x480 gives 640/320 = 2.0.
        /// </summary>
        private static float GetScreenResolusionMagX()
        {
            int iWidth;
            int iHeight;
            int iScreenResolusion;

            #region 画面解像度
            iWidth  = Screen.PrimaryScreen.Bounds.Width;
            iHeight = Screen.PrimaryScreen.Bounds.Height;
            if (iWidth < iHeight)
                iScreenResolusion   = QVGA_WIDTH;
            else
                iScreenResolusion   = QVGA_HEIGHT;
            #endregion

            int iQVGAUnitX  = (int)MulDiv(DEF_BASEUNIT_X, 1, 4);
            return MulDiv(iQVGAUnitX, iWidth, iScreenResolusion);
        }

        /// <summary>
        /// Portrait divides the height by 320 and landscape divides it by 240. The unit term 14/8 =
        /// 1.75 truncates to 1, so 480x640 gives 640/320 = 2.0.
        /// </summary>
        private static float GetScreenResolusionMagY()
        {
            int iWidth;
            int iHeight;
            int iScreenResolusion;

            #region 画面解像度
            iWidth  = Screen.PrimaryScreen.Bounds.Width;
            iHeight = Screen.PrimaryScreen.Bounds.Height;
            if (iWidth < iHeight)
                iScreenResolusion   = QVGA_HEIGHT;
            else
                iScreenResolusion   = QVGA_LANDSCAPE_HEIGHT;
            #endregion

            int iQVGAUnitY  = (int)MulDiv(DEF_BASEUNIT_Y, 1, 8);
            return MulDiv(iQVGAUnitY, iHeight, iScreenResolusion);
        }

        /// <summary>
        /// Converts a point size to pixels at 96 per 72 and truncates, with sizes below 1 meaning
        /// 9. It then scales by the same width ratio as the X factor and truncates again. Example:
        /// 0 on a 480-wide portrait screen gives 9*96/72 = 12, then 12*480/240 = 24.
        /// </summary>
        private static int GetFontPointSize(int liFontSize)
        {
            int iWidth;
            int iHeight;
            int iScreenResolusion;

            #region 画面解像度
            iWidth  = Screen.PrimaryScreen.Bounds.Width;
            iHeight = Screen.PrimaryScreen.Bounds.Height;
            if (iWidth < iHeight)
                iScreenResolusion   = QVGA_WIDTH;
            else
                iScreenResolusion   = QVGA_HEIGHT;
            #endregion

            int FontSize, iFontSize;
            
            if (1 <= liFontSize)
                iFontSize   = liFontSize;
            else
                iFontSize   = DEF_FONTSIZE;

            FontSize        = (int)MulDiv(iFontSize, DEF_LOGPIXELS_Y, 72);
            return (int)MulDiv(FontSize, iWidth, iScreenResolusion);
        }

        /// <summary>
        /// Float multiply then divide, with no rounding. A zero divisor yields an infinite or NaN
        /// result rather than an exception.
        /// </summary>
        private static float MulDiv(int lParam1, int lParam2 , int lParam3)
        {
            return (((float)lParam1 * lParam2) / lParam3);
        }

        /// <summary>
        /// Low and high 16 bits of a value: 0x12345678 gives 0x5678 here and 0x1234 from HIWORD.
        /// </summary>
        private static ushort LOWORD(int liValue)
        {
            return ((ushort)(liValue));
        }

        private static ushort HIWORD(int liValue)
        {
            return ((ushort)(liValue >> 16));
        }

        /// <summary>
        /// Records each control's bounds depth-first, parent before children, in the order
        /// ApplyFormRects later reads them.
        /// </summary>
        private static void GatherFormRects(Control ctrl, ref System.Collections.ArrayList rectList)
        {
            Rectangle orig_rect     = new Rectangle(ctrl.Left, ctrl.Top, ctrl.Width, ctrl.Height);

            rectList.Add(orig_rect);

            foreach (Control childCtrl in ctrl.Controls)
            {
                GatherFormRects(childCtrl, ref rectList);
            }
        }

        /// <summary>
        /// Walks the tree in the same order as GatherFormRects and takes the next recorded
        /// rectangle through the shared idx. The tree must not change between the two passes, or
        /// rectangles go to the wrong controls. Each control first gets the native font adjustment,
        /// then its recorded bounds times the screen factors.
        /// </summary>
        private static void ApplyFormRects(Control ctrl, ref System.Collections.ArrayList rectList, ref int idx)
        {
            CBaseAdjustCtrlFont(ctrl.Handle);
            Rectangle newRect       = (Rectangle)rectList[idx++];

            ctrl.Left           = (int)(m_fScreenMagX * newRect.Left);
            ctrl.Top            = (int)(m_fScreenMagY * newRect.Top);
            ctrl.Width          = (int)(m_fScreenMagX * newRect.Width);
            ctrl.Height         = (int)(m_fScreenMagY * newRect.Height);

            foreach (Control childCtrl in ctrl.Controls)
            {
                ApplyFormRects(childCtrl, ref rectList, ref idx);
            }
        }

        /// <summary>
        /// All bounds are recorded before any change, so each control is scaled from its own
        /// original values even if resizing a parent shifts its children. Unlike RecalcLayout, it
        /// reaches every nesting level and leaves fonts to the native adjustment. Returns true off
        /// WindowsCE or on success, and false if either pass throws.
        /// </summary>
        public static bool RecalcLayout2(Control ctrl)
        {
            bool ret = true;
            if (Platform.WindowsCE != GetPlatform()) return ret;

            try
            {
                int idx = 0;
                System.Collections.ArrayList rectList = new System.Collections.ArrayList();       

                ctrl.SuspendLayout();          
                GatherFormRects(ctrl, ref rectList);
                ApplyFormRects(ctrl, ref rectList, ref idx);   
            }
            catch
            {
                ret = false;
            }
            finally
            {
                ctrl.ResumeLayout();
            }
            return ret;
        }
    }
}
