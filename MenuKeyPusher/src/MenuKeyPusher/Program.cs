using System;
using System.Windows.Forms;
using ActiveMenu;
using System.Runtime.InteropServices;

/* ----------------------------------
 * メニューキーを押すプログラム
 * 2011年10月17日 v1.0
 * 2012年 2月29日 v1.1 Pocket PCに対応
 * 2015年 1月19日 v1.2 x64対応
 * ----------------------------------
 */

namespace MenuKeyPusher
{
    /// <summary>
    /// Sends one key press and exits without showing a window.
    /// </summary>
    static class Program
    {
        private const int KEYEVENTF_KEYDOWN = 0;
        private const int KEYEVENTF_KEYUP = 2;

        [DllImport("coredll.dll", EntryPoint = "keybd_event", SetLastError = true)]
        internal extern static void keybd_event(byte bVk, byte bScan, int dwFlags, int dwExtraInfo);

        [MTAThread]
        static void Main()
        {
            byte key;

            // Windows Mobile
            if (NativeWindowClass.IsWindowsMobile())
            {
                key = 0xEC;
            }
            else
            {
                key = 0x8F;
            }
            
            // The down event must be followed by an up event, otherwise the key stays pressed
            // after the program exits.
            keybd_event(key, 0, KEYEVENTF_KEYDOWN, 0);
            keybd_event(key, 0, KEYEVENTF_KEYUP, 0);
        }
    }
}
