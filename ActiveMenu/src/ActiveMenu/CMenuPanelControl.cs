/*
 * Hosts a scrollable menu screen and a thin scroll indicator inside a panel, and keeps a stack of
 * menu levels that records each level's scroll offset and focused button, so going back restores
 * where the user was. Clicks from the menu screen arrive at one handler. It either pushes or pops
 * menu levels and redraws, raises an event so the owner launches or focuses an application, posts
 * window messages to other processes, or resets the device. The panel replaces its own window
 * procedure to forward some key-ups to the main form, pass gestures to the menu screen and redraw
 * the scroll indicator. Its state reaches the owner through events that toggle the F1 to F4
 * buttons and change the title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using RalsaRa;
using Calib.SystemLibNet;
using ActiveTaskManager;


namespace ActiveMenu
{
    public class CMenuPanelControl : Panel
    {
        private const byte VK_MENU = 0x12;
        private const byte VK_TAB = 0x09;
        private const int KEYEVENTF_KEYUP = 0x0002;
        private const int KEYEVENTF_KEYDOWN = 0x0;

        [DllImport("coredll.dll", SetLastError = true)]
        internal static extern void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);
        [DllImport("aygshell.dll")]
        internal static extern int SHDeviceLockAndPrompt();

        /// <summary>
        /// One entry of the menu stack: the menu name, the menu screen's Top value saved when
        /// leaving the level (zero or negative once scrolled down), and the index of the focused
        /// button.
        /// </summary>
        public class MenuStatusStruct
        {
            public string Name;
            public int ScrollsPos;
            public int FocusedBtnNum;
        }

        private System.Drawing.Point mouseDownPoint = System.Drawing.Point.Empty;
        private System.Drawing.Point previousPoint = System.Drawing.Point.Empty;
        /// <summary>
        /// Stack of MenuStatusStruct entries: index 0 is the top menu and the last entry is the
        /// level on screen. DeleteMenu never removes index 0, and ShowMenu needs at least one
        /// entry.
        /// </summary>
        private System.Collections.ArrayList menuArray;		// For caching of the preservation of the top menu

        private Image bkImage;
        private TextureBrush texture;
        private MenuDataClass menuDataClass;
        /// <summary>
        /// Original window procedure returned by SetWindowLong; every message the replacement
        /// WndProc does not handle is chained to it.
        /// </summary>
        private IntPtr oldWndProc;
        /// <summary>
        /// Kept in a field so the delegate whose function pointer was handed to native code stays
        /// reachable for the garbage collector while the window is subclassed.
        /// </summary>
        private WndProcDelegate wndProc;
        private IntPtr wndProcPtr;
        /// <summary>
        /// Window that receives the forwarded key-up messages; stays IntPtr.Zero until
        /// SetMainFormHandle is called.
        /// </summary>
        private IntPtr wndMainForm = IntPtr.Zero;
        private CMenuScreenControl menuScreen;
        private CMenuScrollControl menuScrollControl;
        /// <summary>
        /// Cleared by CloseAllApplications together with visibleWindows.
        /// </summary>
        private ArrayList hTargetWndArray; // Target window array

        private WithoutTaskClass withoutTask = new WithoutTaskClass();

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Timer timerScrollBar;
        private System.Windows.Forms.Timer timerInitialize;

        private const int GWL_EXSTYLE = -20;
        private const uint WS_EX_TOOLWINDOW = 0x00000080;

        private delegate int WNDENUMPROC(IntPtr hwnd, uint lParam);
        private delegate int WndProcDelegate(
           IntPtr hwnd, uint msg, uint wParam, int lParam);

        /// <summary>
        /// These three flags and the two 1024-character buffers below are static scratch state
        /// written by Callback for each enumerated window, so only one enumeration can run at a
        /// time.
        /// </summary>
        static bool visible;
        static bool hasOwner;
        static bool isToolWindow;

        /// <summary>
        /// Window title to handle map filled by Callback; a title seen twice keeps the first handle
        /// found.
        /// </summary>
        static Dictionary<string, IntPtr> visibleWindows = new Dictionary<string, IntPtr>();
        static StringBuilder lpTitleString = new StringBuilder(1024);
        static StringBuilder lpClassString = new StringBuilder(1024);

        [DllImport("coredll.dll")]
        static extern int
            EnumWindows(WNDENUMPROC lpEnumWindow, uint lParam);

        public event EventHandler<MenuPanelFuncEventArgs> RaiseFuncBtnStatusEvent; //Event-Handler
        public event EventHandler<MenuPanelTitleEventArgs> RaiseTitleChangeEvent; //Event-Handler
        public event EventHandler<AppExecutionEventArgs> RaiseAppExecutionEvent; //Event-Handler

        public class MenuPanelFuncEventArgs : EventArgs {
            private bool enable;
            private string name;
            public MenuPanelFuncEventArgs(string sFuncBtnName, bool bEnable)
            {
                this.enable = bEnable;
                this.name = sFuncBtnName;
            }
            public string Name
            {
                get
                {
                    return name;
                }
                set
                {
                    name = value;
                }
            }
            public bool Enable
            {
                get
                {
                    return enable;
                }
                set
                {
                    enable = value;
                }
            }
        }

        public class MenuPanelTitleEventArgs : EventArgs
        {
            private string title;
            public MenuPanelTitleEventArgs(string sTitle)
            {
                this.title = sTitle;
            }
            public string Title
            {
                get
                {
                    return title;
                }
                set
                {
                    title = value;
                }
            }
        }

        public class AppExecutionEventArgs : EventArgs
        {
            private string action;
            private string exepath;
            private string exeoption;
            public AppExecutionEventArgs(string sAction, string sExepath, string sExeoption)
            {
                this.action = sAction;
                this.exepath = sExepath;
                this.exeoption = sExeoption;
            }
            public string Action
            {
                get
                {
                    return action;
                }
                set
                {
                    action = value;
                }
            }
            public string ExePath
            {
                get
                {
                    return exepath;
                }
                set
                {
                    exepath = value;
                }
            }
            public string ExeOption
            {
                get
                {
                    return exeoption;
                }
                set
                {
                    exeoption = value;
                }
            }
        }

        /// <summary>
        /// Each OnRaise method passes this control as the sender and does nothing when the event
        /// has no handlers.
        /// </summary>
        protected virtual void OnRaiseFuncBtnStatusEvent(MenuPanelFuncEventArgs e)
        {
            //
            // Event will be null if there are no subscribers
            //
            if (RaiseFuncBtnStatusEvent != null)
            {
                RaiseFuncBtnStatusEvent(this, e);
            }
        }
        protected virtual void OnRaiseTitleChangeEvent(MenuPanelTitleEventArgs e)
        {
            //
            // Event will be null if there are no subscribers
            //
            if (RaiseTitleChangeEvent != null)
            {
                RaiseTitleChangeEvent(this, e);
            }
        }

        protected virtual void OnRaiseAppExecutionEvent(AppExecutionEventArgs e)
        {
            //
            // Event will be null if there are no subscribers
            //
            if (RaiseAppExecutionEvent != null)
            {
                RaiseAppExecutionEvent(this, e);
            }
        }

        public void SetMainFormHandle(IntPtr wnd)
        {
            wndMainForm = wnd;
        }

        /// <summary>
        /// Returns the low 16 bits of the value, for example 0x00050003 gives 3.
        /// </summary>
        private int LoWord(IntPtr param)
        {
            return (ushort)(param.ToInt32() & 0x0000FFFF);
        }

        /// <summary>
        /// Shifts the 32-bit value right by 16 and keeps 16 bits, so 0x00050003 gives 5.
        /// </summary>
        private int HiWord(IntPtr param)
        {
            return (ushort)(param.ToInt32() >> 16);
        }

        /// <summary>
        /// Replaces the whole menu stack: clears every level, hands the data to the menu screen,
        /// shows the top menu at scroll 0 with button 0 focused, pushes it as the only level and
        /// redraws.
        /// </summary>
        public void SetMenuData(MenuDataClass a)
        {
            // Cleared before AddMenu below, because AddMenu saves status into the current last
            // entry and would otherwise overwrite a level of the previous data.
            this.menuArray.Clear();

            menuDataClass = a;
            menuScreen.SetMenuData(menuDataClass);
            menuScreen.SetMenuName(menuDataClass.GetTopMenuName(), 0, 0);
            AddMenu(menuDataClass.GetTopMenuName());
            ShowMenu(); // The input data announcement menu window draws
        }

    #region Construct

        public CMenuPanelControl()
        {
            // Must run first, because timerInitialize is enabled at the end of the constructor and
            // would still be null before this call.
            InitializeComponent();

            menuArray = new ArrayList();
            hTargetWndArray = new ArrayList();

            // The scroll indicator is 4 pixels wide, docked to the right edge and hidden until a
            // WM_VSCROLL message arrives.
            menuScrollControl = new CMenuScrollControl();
            menuScrollControl.Width = 4;
            menuScrollControl.Dock = DockStyle.Right;
            menuScrollControl.Visible = false;
            this.Controls.Add(menuScrollControl);

            // The menu screen is anchored top-left, and OnResize keeps its width equal to the
            // panel width minus the indicator width.
            menuScreen = new CMenuScreenControl();
            menuScreen.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left;
            menuScreen.Enabled = true;
            menuScreen.RaiseScreenPanelBtnClickEvent += new EventHandler<CMenuScreenControl.ScreenPanelBtnClickEventArgs>(menuScreen_RaiseScreenPanelBtnClickEvent);
            menuScreen.Resize += new EventHandler(menuScreen_Resize);
            this.Controls.Add(menuScreen);

            // Reading Handle here creates the native window, which is then subclassed so WndProc
            // below sees messages before the original procedure.
            wndProc = new WndProcDelegate(WndProc);
            wndProcPtr = Marshal.GetFunctionPointerForDelegate(wndProc);
            oldWndProc = NativeWindowClass.SetWindowLong(Handle, NativeWindowClass.GWL_WNDPROC, wndProcPtr);

            this.timerInitialize.Enabled = true;
        }
        /// <summary>
        /// The F2 and F3 buttons are enabled only when the menu screen is taller than the panel, so
        /// there is something to scroll; for example a 400-pixel screen in a 300-pixel panel
        /// enables them.
        /// </summary>
        void menuScreen_Resize(object sender, EventArgs e)
        {
            if (menuScreen.Height > this.Height)
            {
                OnRaiseFuncBtnStatusEvent(new MenuPanelFuncEventArgs("F2", true));
                OnRaiseFuncBtnStatusEvent(new MenuPanelFuncEventArgs("F3", true));
            }
            else
            {
                OnRaiseFuncBtnStatusEvent(new MenuPanelFuncEventArgs("F2", false));
                OnRaiseFuncBtnStatusEvent(new MenuPanelFuncEventArgs("F3", false));
            }
        }

        public void SetScrollImage(Image image)
        {
            menuScrollControl.SetScrollImage(image);
        }

        /// <summary>
        /// Disposes the previous brush before building a tiled brush from the new image, and passes
        /// the same image to both child controls; OnPaint uses this brush, so call this before the
        /// panel first paints.
        /// </summary>
        public void SetBkImage(Image image)
        {
            bkImage = image;
            if (texture != null)
                texture.Dispose();
            texture = new TextureBrush(bkImage);
            menuScrollControl.SetBkImage(image);
            menuScreen.SetBkImage(image);
        }

        /// <summary>
        /// Starts the given module as a process with no arguments, waits for it in 100 ms steps
        /// until it exits, and treats exit code 1 as verified and any other code as refused; an
        /// empty path counts as verified without starting anything.
        /// </summary>
        private bool IsAuthenticatePlugin(string strPluginModulePath)
        {
            bool bVerified = true;

            if (strPluginModulePath.Length > 0)
            {
                Process proc = null;
                try
                {
                    // If Process.Start throws, the exception leaves this method and the click
                    // handler, because only a finally block surrounds the call.
                    proc = Process.Start(strPluginModulePath, "");
                    do
                    {
                        if (proc.HasExited == false)
                        {
                            proc.Refresh();
                        }
                    }
                    while (proc.WaitForExit(100) == false);

                    if (proc.ExitCode == 1)
                    {
                        bVerified = true;
                    }
                    else
                    {
                        bVerified = false;
                    }
                }
                finally
                {
                    if (proc != null)
                    {
                        // Close releases the process object in every case, including when reading
                        // ExitCode throws.
                        proc.Close();
                    }
                }
            }
            else
            {
                bVerified = true;
            }

            return bVerified;
        }

        /// <summary>
        /// Lets the owner run an action as if a menu button had been pressed: the click handler is
        /// called directly with a null sender and an empty fourth argument.
        /// </summary>
        public void ExecuteCommand(string strAction, string strExePath, string strExeOption)
        {
            CMenuScreenControl.ScreenPanelBtnClickEventArgs e = new CMenuScreenControl.ScreenPanelBtnClickEventArgs(strAction, strExePath, strExeOption, "");
            menuScreen_RaiseScreenPanelBtnClickEvent(null, e);
        }

        /// <summary>
        /// Single dispatch point for menu actions. The module check runs before any action, so a
        /// refused module stops the action.
        /// </summary>
        private void menuScreen_RaiseScreenPanelBtnClickEvent(object sender, CMenuScreenControl.ScreenPanelBtnClickEventArgs e)
        {
            // Created on every call but used only by the two reset actions, which call
            // FlashAllRegistory before Api.SysSoftReset.
            HTCommonClass htCommonClass = new HTCommonClass();

            if (IsAuthenticatePlugin(e.PlugIn) == false)
            {
                return;
            }

            switch (e.Action)
            {
                case "exec": //プロセスを起こす
                case "focus": //プロセスへフォーカスをあてる
                    // The current level's scroll and focus are saved before leaving, so ShowMenu
                    // can restore them when the user returns.
                    SaveStatus();
                    OnRaiseAppExecutionEvent(new AppExecutionEventArgs(e.Action, e.ExePath, e.ExeOption));
                    break;
                case "menu":
                    SaveStatus();
                    // The value "main" pops back to the top menu, and any other value is pushed as
                    // a new menu level; ShowMenu then draws whichever level is last in the stack.
                    if (e.ExePath == "main")
                    {
                        DeleteAllSubMenu();
                    }
                    else
                    {
                        AddMenu(e.ExePath);
                    }
                    ShowMenu();
                    break;
                case "close":
                    try
                    {
                        // The target window name is the prefix followed by the full path of
                        // ActiveBackWall.exe in this assembly's directory; all the Request methods
                        // below build their names the same way.
                        string strPath = Path.GetDirectoryName(
                            System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                        string sBaseWndName = "#NETCF_AGL_PARK_" + Path.Combine(strPath, "ActiveBackWall.exe");
                        IntPtr hBaseWnd = NativeWindowClass.FindWindowBaseWnd(sBaseWndName);
                        if (hBaseWnd != IntPtr.Zero)
                        {
                            const int WM_CLOSE = 0x0010;
                            NativeWindowClass.PostMessage(hBaseWnd, WM_CLOSE, 0x0, 0x0);
                        }
                    }
                    catch { }
                    // Any exception while locating or messaging the window is swallowed, so
                    // "close" fails silently.
                    break;
                case "forcereset":
                    // Unlike "reset", no confirmation is asked before the device restarts.
                    htCommonClass.FlashAllRegistory();
                    Api.SysSoftReset();
                    break;
                case "reset":
                    // Restarts only when the user answers OK; Cancel leaves the device running.
                    if (System.Windows.Forms.DialogResult.OK == NativeWindowClass.MyMessageBox(this,
                     "Does the device restart now ?", "Restart", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1))
                    {
                        htCommonClass.FlashAllRegistory();
                        Api.SysSoftReset();
                    }
                    break;
                case "logoff":
                    RequestLogoff();
                    break;
                case "off":
                    RequestPowerOff();
                    break;
                case "tskmgr":
                    {
                        // On Windows Mobile, a running ActiveTaskManager window is asked to open
                        // with message 0x0400, and taskmgr.exe is started only when that window is
                        // not found. Elsewhere the CE task manager window is made topmost and
                        // brought to the foreground without moving or resizing it.
                        if (NativeWindowClass.IsWindowsMobile() == true)
                        {
                            string strPath = Path.GetDirectoryName(
                                System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
                            string sFrmWndName = "#NETCF_AGL_PARK_" + Path.Combine(strPath, "ActiveTaskManager.exe");
                            IntPtr hFrmWnd = NativeWindowClass.FindWindowMessageWnd(sFrmWndName);
                            if (hFrmWnd != IntPtr.Zero)
                            {
                                const int WM_FORM_OPEN = 0x0400;
                                NativeWindowClass.PostMessage(hFrmWnd, WM_FORM_OPEN, 0x0, 0x0);
                            }
                            else
                            {
                                System.Diagnostics.Process.Start(@"\windows\taskmgr.exe", "");
                            }
                        }
                        else
                        {
                            IntPtr hwnd = NativeWindowClass.FindCETaskManagerWnd();
                            NativeWindowClass.SetWindowPos(hwnd, new IntPtr(NativeWindowClass.HWND_TOPMOST), 0, 0, 0, 0,
                                NativeWindowClass.SWP_SHOWWINDOW | NativeWindowClass.SWP_NOMOVE | NativeWindowClass.SWP_NOSIZE);
                            NativeWindowClass.SetForegroundWindow(hwnd);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Posts message 0x600 to the ActiveBackWall message window, without waiting and without
        /// checking a result; if that window is not found, nothing happens.
        /// </summary>
        private void RequestPowerOff()
        {
            string strPath = Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            string sFrmWndName = "#NETCF_AGL_PARK_" + Path.Combine(strPath, "ActiveBackWall.exe");
            IntPtr hFrmWnd = NativeWindowClass.FindWindowMessageWnd(sFrmWndName);
            if (hFrmWnd != IntPtr.Zero)
            {
                const int WM_POWER_OFF = 0x600;
                NativeWindowClass.PostMessage(hFrmWnd, WM_POWER_OFF, 0x0, 0x0);
            }

        }
        /// <summary>
        /// Same lookup as RequestPowerOff, posting message 0x601 instead.
        /// </summary>
        private void RequestLogoff()
        {
            string strPath = Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            string sFrmWndName = "#NETCF_AGL_PARK_" + Path.Combine(strPath, "ActiveBackWall.exe");
            IntPtr hFrmWnd = NativeWindowClass.FindWindowMessageWnd(sFrmWndName);
            if (hFrmWnd != IntPtr.Zero)
            {
                const int WM_LOGOFF   = 0x601;
                NativeWindowClass.PostMessage(hFrmWnd, WM_LOGOFF, 0x0, 0x0);
            }
        }
        /// <summary>
        /// Looks up the base window, not the message window, and posts message 0x602 to it.
        /// </summary>
        private void RequestResetCoverForm()
        {
            string strPath = Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().GetName().CodeBase);
            string sFrmWndName = "#NETCF_AGL_PARK_" + Path.Combine(strPath, "ActiveBackWall.exe");
            IntPtr hFrmWnd = NativeWindowClass.FindWindowBaseWnd(sFrmWndName);
            if (hFrmWnd != IntPtr.Zero)
            {
                const int WM_RESET_COVERFORM = 0x0602;
                NativeWindowClass.PostMessage(hFrmWnd, WM_RESET_COVERFORM, 0x0, 0x0);
            }
        }


        /// <summary>
        /// EnumWindows callback. Skips windows of class "OleMainThreadWndClass" and records a
        /// window only when it has no parent, is visible, lacks WS_EX_TOOLWINDOW and has a
        /// non-empty title. Returning 1 keeps the enumeration going over all windows.
        /// </summary>
        private static int Callback(IntPtr hwnd, uint lParam)
        {
            hasOwner = NativeWindowClass.GetParent(hwnd) != IntPtr.Zero;
            visible = NativeWindowClass.IsWindowVisible(hwnd);
            isToolWindow =
                (NativeWindowClass.GetWindowLong(
                    hwnd, GWL_EXSTYLE) & WS_EX_TOOLWINDOW) != 0;

            // The buffers are emptied before each native call because they are reused across
            // windows.
            lpClassString.Remove(0, lpClassString.Length);
            NativeWindowClass.GetClassName(hwnd, lpClassString, 1024);
            if (lpClassString.ToString() != "OleMainThreadWndClass")
            {
                lpTitleString.Remove(0, lpTitleString.Length);
                NativeWindowClass.GetWindowText(hwnd, lpTitleString, 1024);

                string title = lpTitleString.ToString();

                if (!hasOwner && visible && !isToolWindow)
                {
                    if (!string.IsNullOrEmpty(title))
                    {
                        if (!visibleWindows.ContainsKey(title))
                        {
                            visibleWindows.Add(title, hwnd);
                        }
                    }
                }
            }
            return 1;
        }

        /// <summary>
        /// Collects the top-level windows through Callback, then posts WM_CLOSE to each one that is
        /// still visible and that withoutTask does not exclude by title and class.
        /// </summary>
        private void CloseAllApplications()
        {
            visibleWindows.Clear();
            hTargetWndArray.Clear();
            lpTitleString = new StringBuilder(1024);
            lpClassString = new StringBuilder(1024);

            EnumWindows(new WNDENUMPROC(Callback), 0);

            IntPtr hWindow;
            foreach (string title in visibleWindows.Keys)
            {
                hWindow = visibleWindows[title];
                // Visibility, title and class are read again because a window can change between
                // the enumeration and this loop.
                visible = NativeWindowClass.IsWindowVisible(hWindow);
                lpTitleString.Remove(0, lpTitleString.Length);
                lpClassString.Remove(0, lpClassString.Length);
                NativeWindowClass.GetWindowText(hWindow, lpTitleString, 1024);
                NativeWindowClass.GetClassName(hWindow, lpClassString, 1024);
                const uint WM_CLOSE = 0x0010;

                if (!withoutTask.IsWithoutWindow(lpTitleString.ToString(), lpClassString.ToString()))
                {
                    if (visible == true)
                    {
                        NativeWindowClass.PostMessage(hWindow, WM_CLOSE, 0, 0);
                    }
                }
            }
        }
    #endregion

        /// <summary>
        /// Pushes the menu whose name matches the given address; an empty name from the lookup
        /// leaves the stack unchanged.
        /// </summary>
        public void AddMenuDFromAddressNo(string strAddress)
        {
            string strMenuName = menuDataClass.GetMenuNameFromAddress(strAddress);
            if (strMenuName.Length > 0)
            {
                AddMenu(strMenuName);
            }
        }

        /// <summary>
        /// Saves the scroll and focus of the level being left, then pushes the new level at scroll
        /// 0 with button 0 focused. It does not redraw; callers follow with ShowMenu.
        /// </summary>
        public void AddMenu(string strMenuName)
        {
            SaveStatus();

            MenuStatusStruct menuStatus = new MenuStatusStruct();
            menuStatus.FocusedBtnNum = 0;
            menuStatus.ScrollsPos = 0;
            menuStatus.Name = strMenuName;

            menuArray.Add(menuStatus);

        }

        /// <summary>
        /// Pops the deepest level and returns true, or returns false without changing anything when
        /// only the top menu (or nothing) is left.
        /// </summary>
        public bool DeleteMenu()
        {
            if (menuArray.Count <= 1)
            {
                return false;
            }
            menuArray.RemoveAt(menuArray.Count - 1);

            return true;
        }

        /// <summary>
        /// Pops until DeleteMenu returns false, so exactly one level remains when the stack was not
        /// empty.
        /// </summary>
        public void DeleteAllSubMenu()
        {
            while (true == DeleteMenu())
            {
            }
        }

        // Return to the top screen
        public void ResetTopPos()
        {
            // When the top menu is already showing, it returns without resetting scroll or focus.
            if (menuArray.Count == 1)
            {	// You are in the top menu screen
                return;
            }
            // On an empty stack, menuArray[0] throws and the catch returns quietly.
            try
            {
                DeleteAllSubMenu();
                ((MenuStatusStruct)menuArray[0]).ScrollsPos = 0;
                ((MenuStatusStruct)menuArray[0]).FocusedBtnNum = 0;
                // Draw the menu on the basis of the menu pointed to by the pointer
                ShowMenu();
            }
            catch
            {
                return;
            }
        }

        /// <summary>
        /// Writes the menu screen's current Top and focused button into the last stack entry; does
        /// nothing on an empty stack.
        /// </summary>
        public void SaveStatus()
        {
            if (menuArray.Count == 0)
            {
                return;
            }

            ((MenuStatusStruct)menuArray[menuArray.Count - 1]).ScrollsPos = menuScreen.Top;
            ((MenuStatusStruct)menuArray[menuArray.Count - 1]).FocusedBtnNum = menuScreen.GetFocusedBtnNum();
        }
        /// <summary>
        /// Restores only the focused button of the last level; the scroll position is applied by
        /// ShowMenu instead.
        /// </summary>
        public void LoadStatus()
        {
            if (menuArray.Count == 0)
            {
                return;
            }
            menuScreen.SetFocusedBtnNum(((MenuStatusStruct)menuArray[menuArray.Count - 1]).FocusedBtnNum);
        }

        /// <summary>
        /// Draws the last stack entry with its saved scroll and focus, then updates the owner. F1
        /// and F4 are disabled on the top menu and enabled below it, F2 and F3 follow the height
        /// check, and the title becomes the menu name. It throws on an empty stack.
        /// </summary>
        public void ShowMenu()
        {
            string strMenuName = ((MenuStatusStruct)menuArray[menuArray.Count - 1]).Name;
            int nScrollPos = ((MenuStatusStruct)menuArray[menuArray.Count - 1]).ScrollsPos;
            int nFocusedBtnNum = ((MenuStatusStruct)menuArray[menuArray.Count - 1]).FocusedBtnNum;

            menuScreen.SetMenuName(strMenuName, nScrollPos, nFocusedBtnNum);
            if (menuArray.Count == 1)
            {	// The top menu it has been selected
                OnRaiseFuncBtnStatusEvent(new MenuPanelFuncEventArgs("F1", false));
                OnRaiseFuncBtnStatusEvent(new MenuPanelFuncEventArgs("F4", false));
            }
            else
            {	// The lower menu screen is selected
                OnRaiseFuncBtnStatusEvent(new MenuPanelFuncEventArgs("F1", true));
                OnRaiseFuncBtnStatusEvent(new MenuPanelFuncEventArgs("F4", true));
            }

            // The size check runs here as well as on the Resize event, so F2 and F3 are correct
            // even when the new menu keeps the same height.
            menuScreen_Resize(null, null);

            OnRaiseTitleChangeEvent(new MenuPanelTitleEventArgs(strMenuName));
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
        }
        private void btnMenuButton_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Replacement window procedure. Every WM_KEYUP returns 0 here, and only left, right, F1,
        /// F2, F13 and F14 are posted to the main form with the original parameters; all other
        /// key-ups are dropped. Gestures are sent synchronously to the menu screen, and unhandled
        /// messages go to the original procedure.
        /// </summary>
        protected virtual int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            switch (msg)
            {
                case 0x0101: //WM_KEYUP
                    switch (wParam)
                    {
                        case NativeWindowClass.VK_LEFT:
                        case NativeWindowClass.VK_RIGHT:
                            NativeWindowClass.PostMessage(wndMainForm, msg, (int)wParam, lParam);
                            break;
                        case NativeWindowClass.VK_F1:
                        case NativeWindowClass.VK_F2:
                        case NativeWindowClass.VK_F13:
                        case NativeWindowClass.VK_F14:
                            NativeWindowClass.PostMessage(wndMainForm, msg, (int)wParam, lParam);
                            break;
                        default:
                            break;
                    }
                    return 0;
                case NativeWindowClass.WM_GESTURE:
                    NativeWindowClass.SendMessage(menuScreen.Handle, msg, (int)wParam, lParam);
                    return 0;
                case 0x0115: //WM_VSCROLL
                    
                    // Turning the timer off and on again restarts its 1000 ms countdown, so the
                    // indicator hides one second after the last scroll message.
                    this.timerScrollBar.Enabled = false;
                    this.timerScrollBar.Enabled = true;
                    
                    if (!this.menuScrollControl.Visible)
                    {
                        this.menuScrollControl.Visible = true;
                    }



                    // sumHeight covers the scrolled-off part above the panel plus whichever is
                    // lower, the screen bottom or the panel bottom.
                    int topPos = 0;
                    int bottomPos = menuScreen.Bottom;

                    if (menuScreen.Top < 0)
                    {
                        topPos = menuScreen.Top;
                    }
                    if (menuScreen.Bottom < this.Height)
                    {
                        bottomPos = this.Height;
                    }
                    int sumHeight = bottomPos - topPos;

                    //the position and size of scrool box
                    int SPOS = 0;
                    // SPOS and SSIZ are percentages of sumHeight. Example with a 200-pixel panel,
                    // Top -100 and Bottom 300: sumHeight is 400, SSIZ is 200*100/400 = 50 and SPOS
                    // is 100*100/400 = 25. Integer division truncates.
                    int SSIZ = 0;
                    int CHH = this.Height;

                    if (menuScreen.Top < 0 && menuScreen.Bottom > this.Height)
                    {			
                        // Screen is above - from the next move stops in screen height , Under the 
                        CHH = this.Height;
                        SSIZ = (CHH * 100) / sumHeight;
                        SPOS = (menuScreen.Top * -1 * 100) / sumHeight;
                    }
                    else if (menuScreen.Top >= 0 && menuScreen.Bottom >= this.Height)
                    {	
                        // Screen is above - from the next move stops in screen height , Bottom side corresponds to a screen height
                        CHH = this.Height - menuScreen.Top;
                        // Example with Top 0, Bottom 400 and a 200-pixel panel: CHH is 200, SSIZ
                        // is 50 and SPOS is 0.
                        SSIZ = (CHH * 100) / sumHeight;
                        SPOS = 0;
                    }
                    else if (menuScreen.Top <= 0 && menuScreen.Bottom <= this.Height)
                    {	
                        // The screen decreases - stop angle to top screen 
                        CHH = menuScreen.Bottom;
                        // Example with Top -300, Bottom 100 and a 200-pixel panel: sumHeight is
                        // 200+300 = 500, CHH is 100, SSIZ is 20 and SPOS is 80, so the box sits at
                        // the bottom.
                        SSIZ = (CHH * 100) / sumHeight;
                        SPOS = 100 - SSIZ;
                    }
                    else if (menuScreen.Top >= 0 && menuScreen.Bottom <= this.Height)
                    {	// Top is in the corner stops at the top of the screen and the lower visible
                        // The whole screen fits in the panel, so the box fills the full track.
                        CHH = 0;
                        SSIZ = 100;
                        SPOS = 0;
                    }
                    this.menuScrollControl.SetPositon(SPOS, SSIZ);

                    // Forces the pending paint right away so the indicator updates while scrolling
                    // continues.
                    base.Update();
                    return 0;
                default:
                    return NativeWindowClass.CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
            }
        }

        protected override Control.ControlCollection CreateControlsInstance()
        {
            return (base.CreateControlsInstance());
        }

        /// <summary>
        /// Tiles the background brush over the invalid area; OnPaintBackground below is empty, so
        /// this is the only background drawing.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            pe.Graphics.FillRectangle(texture, pe.ClipRectangle);
        }

        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // For example a client width of 240 gives a menu screen width of 236 next to the
            // 4-pixel indicator. base.OnResize above raises Resize first, so ReCreateScreen runs
            // before this width is applied.
            menuScreen.Width = this.ClientSize.Width - this.menuScrollControl.Width;
        }

        /// <summary>
        /// The three mouse handlers pass this panel's events to the menu screen, so dragging on the
        /// empty area around it still scrolls the menu.
        /// </summary>
        private void CMenuPanelControl_MouseDown(object sender, MouseEventArgs e)
        {
            menuScreen.MouseDownCall(sender, e);
        }

        private void CMenuPanelControl_MouseMove(object sender, MouseEventArgs e)
        {
            menuScreen.MouseMoveCall(sender, e);
        }

        private void CMenuPanelControl_MouseUp(object sender, MouseEventArgs e)
        {
            menuScreen.MouseUpCall(sender, e);
        }

        /// <summary>
        /// Fires one second after the last WM_VSCROLL, hides the indicator and stops itself until
        /// the next scroll restarts it.
        /// </summary>
        private void timerScrollBar_Tick(object sender, EventArgs e)
        {
            this.menuScrollControl.Visible = false;
            this.timerScrollBar.Enabled = false;
        }

        /// <summary>
        /// Runs once: the 1 ms timer turns itself off on its first tick.
        /// </summary>
        private void timerInitialize_Tick(object sender, EventArgs e)
        {
            this.timerInitialize.Enabled = false;
        }

        public void VScrollWindow(bool bUp)
        {
            this.menuScreen.VScrollWindow(bUp);
        }

        private void CMenuPanelControl_Resize(object sender, EventArgs e)
        {
            this.menuScreen.ReCreateScreen();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The brush made by SetBkImage belongs to this control, so it is disposed here with
            // the designer components.
            if (disposing && (texture != null))
            {
                texture.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.timerScrollBar = new System.Windows.Forms.Timer();
            this.timerInitialize = new System.Windows.Forms.Timer();
            this.SuspendLayout();
            // 
            // timerScrollBar
            // 
            this.timerScrollBar.Interval = 1000;
            this.timerScrollBar.Tick += new System.EventHandler(this.timerScrollBar_Tick);
            // 
            // timerInitialize
            // 
            this.timerInitialize.Interval = 1;
            this.timerInitialize.Tick += new System.EventHandler(this.timerInitialize_Tick);
            // 
            // CMenuPanelControl
            // 
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.CMenuPanelControl_MouseMove);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CMenuPanelControl_MouseDown);
            this.Resize += new System.EventHandler(this.CMenuPanelControl_Resize);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CMenuPanelControl_MouseUp);
            this.ResumeLayout(false);
        }
    }
}
