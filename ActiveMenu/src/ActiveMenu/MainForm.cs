using System;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using RalsaRa;

namespace ActiveMenu
{
    /// <summary>
    /// The menu window: the title, the menu panel and the function buttons F1 to F4.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// 0x0010 is also posted by the title panel's ten-tap close.
        /// </summary>
        private const uint WM_CLOSE = 0x0010;
        private const uint WM_KEYUP = 0x0101;
        /// <summary>
        /// Both messages only bring this form to the front.
        /// </summary>
        public const uint WM_MENU_SHOW = 0x0500;
        public const uint WM_MENU_SHOW_ARG = 0x0501;

        private MenuDataClass menuDataClass;
        private CMenuTitlePanelControl titlePanel;
        private CMenuPanelControl menuPanel;

        private delegate int WndProcDelegate(IntPtr hwnd, uint msg, uint wParam, int lParam);
        private IntPtr oldWndProc;
        private WndProcDelegate wndProc;
        private bool closing;

        public MainForm()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            // The form covers the whole primary screen with no border.
            this.Bounds = Screen.PrimaryScreen.Bounds;
            this.Text = "ActiveMenu";

            try
            {
                menuDataClass = new MenuDataClass("ActiveMenu.xml");
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message, this.Text);
                // On a bad menu file the form closes as soon as it loads. The rest of the
                // constructor never runs, so no panels are built and the window procedure is not
                // replaced.
                this.Load += delegate { this.Close(); };
                this.ResumeLayout(false);
                return;
            }

            titlePanel = new CMenuTitlePanelControl();
            titlePanel.TitleFont = menuDataClass.GetTitleFont();
            titlePanel.VersionFont = menuDataClass.GetVersionFont();
            titlePanel.TitleColor = menuDataClass.GetTitleTextColor();
            titlePanel.MenuFileVer = menuDataClass.GetMenuFileVer();
            titlePanel.ShowVer = menuDataClass.GetShowVer();
            Image titleImage = menuDataClass.GetTitleBkImage();
            titlePanel.SetBkImage(titleImage);
            // The title panel is as tall as its background image. GetTitleBkImage returns null
            // when the image ID or file is bad, and reading Height then throws out of the
            // constructor.
            titlePanel.SetBounds(0, 0, this.ClientSize.Width, titleImage.Height);
            this.Controls.Add(titlePanel);

            int funcLeft = 0;
            int funcTop = this.ClientSize.Height;
            // The four buttons are laid out left to right, each starting at the previous one's
            // right edge and all aligned to the bottom. funcTop ends as the last button's top,
            // which sets the menu panel height. For example, a client height of 320 with buttons
            // 40 high gives a menu panel from the title's bottom down to 280.
            for (int i = 0; i < 4; i++)
            {
                CMenuButtonColtrol funcButton = new FuncButton();
                funcButton.SetBkSkins(menuDataClass.GetFuncBtnBkImageArray("F" + (i + 1)));
                funcButton.Left = funcLeft;
                funcButton.Top = funcTop = this.ClientSize.Height - funcButton.Height;
                // Bit 0x01 is later kept in step with Enabled by
                // menuPanel_RaiseFuncBtnStatusEvent.
                funcButton.BtnStatus |= 0x03;
                // This name is the key for the Controls lookups in DoFuncButton and the status
                // handler, so it must stay "F1" to "F4".
                funcButton.Name = "F" + (i + 1);
                funcButton.Click += new EventHandler(funcButton_Click);
                funcLeft = funcButton.Right;
                this.Controls.Add(funcButton);
            }

            menuPanel = new CMenuPanelControl();
            menuPanel.SetBounds(0, titlePanel.Bottom, this.ClientSize.Width, funcTop - titlePanel.Bottom);
            this.Controls.Add(menuPanel);
            this.ResumeLayout(false);
            // The layout is built in 96-dpi units and then scaled once here.
            this.Scale(this.AutoScaleFactor);

            // The delegate is kept in a field so the garbage collector does not free it while
            // native code still holds its function pointer.
            wndProc = new WndProcDelegate(WndProc);
            // Reading Handle creates the window if needed, so the original window procedure exists
            // to be saved and called.
            oldWndProc = NativeWindowClass.SetWindowLong(Handle, NativeWindowClass.GWL_WNDPROC, Marshal.GetFunctionPointerForDelegate(wndProc));

            menuPanel.RaiseTitleChangeEvent += new EventHandler<CMenuPanelControl.MenuPanelTitleEventArgs>(menuPanel_RaiseTitleChangeEvent);
            menuPanel.RaiseFuncBtnStatusEvent += new EventHandler<CMenuPanelControl.MenuPanelFuncEventArgs>(menuPanel_RaiseFuncBtnStatusEvent);
            menuPanel.RaiseAppExecutionEvent += new EventHandler<CMenuPanelControl.AppExecutionEventArgs>(menuPanel_RaiseAppExecutionEvent);
            menuPanel.SetMainFormHandle(Handle);
            menuPanel.SetBkImage(menuDataClass.GetFormBkImage());
            menuPanel.SetScrollImage(menuDataClass.GetScrollImage());
            menuPanel.SetMenuData(menuDataClass);
        }

        // A tap on a function button leaves the focus in the menu, as on the handheld.
        private class FuncButton : CMenuButtonColtrol
        {
            public FuncButton()
            {
                SetStyle(ControlStyles.Selectable, false);
            }
        }

        // The handheld moves no focus with the arrow keys: the menu and the function keys take them.
        protected override bool ProcessDialogKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                    return false;
            }
            return base.ProcessDialogKey(keyData);
        }

        private void menuPanel_RaiseTitleChangeEvent(object sender, CMenuPanelControl.MenuPanelTitleEventArgs e)
        {
            titlePanel.TitleText = e.Title;
        }

        private void menuPanel_RaiseFuncBtnStatusEvent(object sender, CMenuPanelControl.MenuPanelFuncEventArgs e)
        {
            // e.Name must be one of "F1" to "F4"; any other name finds no control.
            CMenuButtonColtrol funcButton = (CMenuButtonColtrol)this.Controls[e.Name];
            funcButton.Enabled = e.Enable;
            funcButton.BtnStatus = e.Enable ? (funcButton.BtnStatus | 0x01) : (funcButton.BtnStatus & ~0x01);
        }

        private void menuPanel_RaiseAppExecutionEvent(object sender, CMenuPanelControl.AppExecutionEventArgs e)
        {
            if (e.Action == "focus")
            {
                // "focus" only switches to a running copy. With no window found, or any other
                // action, a new process is started.
                IntPtr hWnd = NativeWindowClass.FindWindowBaseWnd("#NETCF_AGL_PARK_" + e.ExePath);
                if (hWnd != IntPtr.Zero)
                {
                    NativeWindowClass.SetForegroundWindow(hWnd);
                    return;
                }
            }
            try
            {
                // A start failure is only logged; the user sees no message.
                Process.Start(e.ExePath, e.ExeOption);
                NativeWindowClass.MoLogOutput(HTCommonClass.MOLOG_EVENT_INFO, HTCommonClass.MOLOG_ATTR_INFO, "Execute", "ActiveMenu",
                    "Exec=" + e.ExePath + " Args=" + e.ExeOption, 0, 0);
            }
            catch
            {
                NativeWindowClass.MoLogOutput(HTCommonClass.MOLOG_EVENT_INFO, HTCommonClass.MOLOG_ATTR_ERROR, "Execute", "ActiveMenu",
                    "Cannot execute, Exec=" + e.ExePath + " Args=" + e.ExeOption, 0, 0);
            }
        }

        private void funcButton_Click(object sender, EventArgs e)
        {
            DoFuncButton(((Control)sender).Name);
        }

        // F1 goes back one menu, F2 and F3 scroll up and down, F4 returns to the top menu.
        private void DoFuncButton(string strBtn)
        {
            // A key press on a disabled button does nothing, just like a tap.
            if (!this.Controls[strBtn].Enabled)
            {
                return;
            }
            switch (strBtn)
            {
                case "F2":
                    menuPanel.VScrollWindow(true);
                    break;
                case "F3":
                    menuPanel.VScrollWindow(false);
                    break;
                default:
                    // GetBtnAction maps F1 to "back" and F4 to "main" whatever the menu name.
                    switch (menuDataClass.GetBtnAction("", strBtn))
                    {
                        case "back":
                            // The menu is redrawn only when DeleteMenu reports that it removed a
                            // level.
                            if (menuPanel.DeleteMenu())
                            {
                                menuPanel.ShowMenu();
                            }
                            break;
                        case "main":
                            menuPanel.ResetTopPos();
                            break;
                    }
                    break;
            }
        }

        private int WndProc(IntPtr hwnd, uint msg, uint wParam, int lParam)
        {
            switch (msg)
            {
                case WM_KEYUP:
                    // Keys act on key-up. Left works like F2 and Right like F3.
                    switch (wParam)
                    {
                        case NativeWindowClass.VK_F1:
                            DoFuncButton("F1");
                            break;
                        case NativeWindowClass.VK_F2:
                        case NativeWindowClass.VK_LEFT:
                            DoFuncButton("F2");
                            break;
                        case NativeWindowClass.VK_F13:
                        case NativeWindowClass.VK_RIGHT:
                            DoFuncButton("F3");
                            break;
                        case NativeWindowClass.VK_F14:
                            DoFuncButton("F4");
                            break;
                    }
                    // Every key-up is consumed, so the original window procedure never sees it.
                    return 0;
                case WM_MENU_SHOW:
                case WM_MENU_SHOW_ARG:
                    this.Activate();
                    return 0;
                case WM_CLOSE:
                    // Close sends WM_CLOSE, which comes back here while the form does not close.
                    if (!closing)
                    {
                        closing = true;
                        this.Close();
                        closing = false;
                    }
                    return 0;
                default:
                    // All other messages go to the window procedure saved when the form was
                    // subclassed.
                    return NativeWindowClass.CallWindowProc(oldWndProc, hwnd, msg, wParam, lParam);
            }
        }
    }
}
