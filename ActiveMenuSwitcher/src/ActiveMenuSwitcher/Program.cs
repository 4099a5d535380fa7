/*
 * Acts as a launcher that reads a mode value from the registry and then does one of three things:
 * runs its own main form, signals a menu window that is already running, or taps the left Windows
 * key. In mode 1, Main asks IsMenuKeyEnable which running window to look for.
 * ActiveMenu.NativeWindowClass does the window lookup and message posting, and MainForm supplies
 * the message codes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using ActiveMenu;


namespace ActiveMenuSwitcher
{
    static class Program
    {

        const byte VK_LWIN = 0x5B;
        const int KEYEVENTF_KEYUP = 0x0002;
        const int KEYEVENTF_KEYDOWN = 0x0000;

        [DllImport("coredll.dll", SetLastError = true)]
        internal extern static void keybd_event(byte bVk, byte bScan, Int32 dwFlags, Int32 dwExtraInfo);

        /// <summary>
        /// Returns false only when DisableMenuKey reads as a nonzero int. A missing key (the null
        /// key then throws), a missing value (default 0), a non-int value or any other error all
        /// count as enabled.
        /// </summary>
        static private bool IsMenuKeyEnable()
        {
            int value = 0;
            try
            {
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\DORDARIO\ActiveMenu");
                value = (int)regKey.GetValue("DisableMenuKey", 0);
                regKey.Close();
            }
            catch
            {
                return true;
            }

            if (value == 0)
            {
                return true;
            }

            return false;
        }

        [MTAThread]
        static void Main(string[] args)
        {
            // Any failure reading the mode falls back to mode 0, which runs the full form. That
            // covers a missing key, a missing value (null cannot unbox to int) and a non-int
            // value.
            int nLasSdMode = 0;
            try
            {
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey(@"Comm\Security\LASSD\LAP");
                nLasSdMode = (int)regkey.GetValue("EnableActiveMenu");
                regkey.Close();
            }
            catch
            {
                nLasSdMode = 0;
            }
            switch (nLasSdMode)
            {
                case 0:
                    Application.Run(new MainForm());
                    return;
                case 1:
                    Cursor.Current = Cursors.Default;
                    // This is the directory of this executable. The window names below join it
                    // with sibling executables, so they name programs in this same directory.
                    string appDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetName().CodeBase);
                    // When the menu key is disabled, a missing back-wall window lets a left
                    // Windows key tap through. When that window is found, nothing happens and Main
                    // falls to the break and exits.
                    if (!IsMenuKeyEnable())
                    {
                        string backWallName = "#NETCF_AGL_PARK_" + Path.Combine(appDir, "ActiveBackWall.exe");
                        IntPtr hBackWall = ActiveMenu.NativeWindowClass.FindWindowMessageWnd(backWallName);
                        if (hBackWall == IntPtr.Zero)
                        {
                            keybd_event(VK_LWIN, 0, KEYEVENTF_KEYDOWN, 0);
                            keybd_event(VK_LWIN, 0, KEYEVENTF_KEYUP, 0);
                            return;
                        }
                    }
                    else
                    {
                        string menuName = "#NETCF_AGL_PARK_" + Path.Combine(appDir, "ActiveMenu.exe");
                        IntPtr hMenu = ActiveMenu.NativeWindowClass.FindWindowMessageWnd(menuName);
                        if (hMenu != IntPtr.Zero)
                        {
                            // Any command-line argument, whatever its value, selects the argument
                            // variant of the show message.
                            if (args.Length > 0)
                            {
                                ActiveMenu.NativeWindowClass.PostMessage(hMenu, MainForm.WM_MENU_SHOW_ARG, 0, 0);
                                return;
                            }
                            ActiveMenu.NativeWindowClass.PostMessage(hMenu, MainForm.WM_MENU_SHOW, 0, 0);
                            return;
                        }
                        // No running menu window was found, so fall back to a synthetic press and
                        // release of the left Windows key.
                        keybd_event(VK_LWIN, 0, KEYEVENTF_KEYDOWN, 0);
                        keybd_event(VK_LWIN, 0, KEYEVENTF_KEYUP, 0);
                        return;
                    }
                    break;
                case 2:
                    Cursor.Current = Cursors.Default;
                    // Mode 2 forwards the key tap without looking for any window.
                    keybd_event(VK_LWIN, 0, KEYEVENTF_KEYDOWN, 0);
                    keybd_event(VK_LWIN, 0, KEYEVENTF_KEYUP, 0);
                    break;
                default:
                    return;
            }
        }
    }
}
