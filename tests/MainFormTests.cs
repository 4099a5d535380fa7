using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace ActiveMenu.Tests
{
    // ActiveMenu's window on the test display, driven as its user does: keys and taps from xdotool.
    public class MenuWindow : IDisposable
    {
        /// <summary>
        /// The tests overwrite the program's own menu file. Its contents are saved in shipped and
        /// restored in Dispose.
        /// </summary>
        public static readonly string MenuFile = Path.Combine(Device.BuildDir, @"ENV/INI/ActiveMenu.xml");
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "ActiveMenuTests");
        /// <summary>
        /// Field initializers run before the constructor body, so the file is read before it is
        /// overwritten below.
        /// </summary>
        private string shipped = File.ReadAllText(MenuFile);
        public MainForm Form;

        public MenuWindow(string menuXml = null)
        {
            // Dir is wiped so that Ran sees only files made by this window's items.
            if (Directory.Exists(Dir))
            {
                Directory.Delete(Dir, true);
            }
            Directory.CreateDirectory(Dir);
            if (menuXml != null)
            {
                // "{dir}" in the menu rows becomes Dir, so touch commands write their files there.
                File.WriteAllText(MenuFile, menuXml.Replace("{dir}", Dir));
            }
            Form = new MainForm();
            Form.Show();
            Pump(300);
        }

        public void Dispose()
        {
            Form.Dispose();
            File.WriteAllText(MenuFile, shipped);
            Pump(100);
        }

        public static void Pump(int milliseconds)
        {
            // The wait is rounded down to 10 ms steps: 300 gives 30 steps, and below 10 gives
            // none.
            for (int i = 0; i < milliseconds / 10; i++)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        public static void XDoTool(string args)
        {
            Process.Start("xdotool", args).WaitForExit();
            // This lets the form handle the injected input before the next check.
            Pump(600);
        }

        // Taps a button of the next message box, once it shows.
        public static void AnswerBox(string button)
        {
            // A Windows Forms timer ticks on the UI thread, so it also ticks inside a message
            // box's modal loop.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 200;
            timer.Tick += delegate
            {
                Form box = Application.OpenForms.OfType<Form>().FirstOrDefault(f => !(f is MainForm) && f.Visible);
                if (box != null)
                {
                    // The timer is disposed before the click, so it answers one box only. Single
                    // throws if no button has that text.
                    timer.Dispose();
                    box.Controls.OfType<Button>().Single(b => b.Text == button).PerformClick();
                }
            };
            timer.Start();
        }

        public CMenuTitlePanelControl Title
        {
            get { return Form.Controls.OfType<CMenuTitlePanelControl>().Single(); }
        }

        public CMenuPanelControl Panel
        {
            get { return Form.Controls.OfType<CMenuPanelControl>().Single(); }
        }

        public CMenuScreenControl Screen
        {
            get { return Panel.Controls.OfType<CMenuScreenControl>().Single(); }
        }

        public CMenuButtonColtrol Item(int number)
        {
            return Screen.Controls.OfType<CMenuButtonColtrol>().Single(b => b.ControlID == number);
        }

        public string[] VisibleItems()
        {
            return Screen.Controls.OfType<CMenuButtonColtrol>().Where(b => b.Visible).Select(b => b.Text).ToArray();
        }

        public string Focused
        {
            get { return Screen.Controls.OfType<CMenuButtonColtrol>().Single(b => b.Focused).Text; }
        }

        public bool FuncEnabled(string name)
        {
            // Bit 0x01 of BtnStatus is treated as the enabled flag.
            return (((CMenuButtonColtrol)Form.Controls[name]).BtnStatus & 0x01) == 0x01;
        }

        public void Keys(string keys)
        {
            XDoTool("key " + keys);
        }

        // F13 and F14 are the handheld's own keys, which this keyboard lacks: their key-up reaches the focused item.
        public void HandheldKey(uint vk)
        {
            // 0x0101 is WM_KEYUP, posted straight to the focused item. Single throws unless
            // exactly one item has focus.
            NativeWindowClass.PostMessage(Screen.Controls.OfType<CMenuButtonColtrol>().Single(b => b.Focused).Handle, 0x0101, (int)vk, 0);
            Pump(600);
        }

        public void TapFuncButton(string name)
        {
            Control button = Form.Controls[name];
            // The point is the button's centre in form coordinates, while xdotool moves the
            // pointer in screen coordinates.
            XDoTool(string.Format("mousemove {0} {1} click 1", button.Left + button.Width / 2, button.Top + button.Height / 2));
        }

        public static bool Until(Func<bool> condition)
        {
            // Polls for about 5 s, then checks once more, so a false result always costs the whole
            // wait.
            for (int i = 0; i < 50 && !condition(); i++)
            {
                Pump(100);
            }
            return condition();
        }

        public static bool Ran(string name)
        {
            return Until(() => File.Exists(Path.Combine(Dir, name)));
        }

        public static string MenuXml(string ver, params string[] rows)
        {
            // Images get IDs 1 to 8 in this order, matching the ImageID attributes. Row's
            // BtnImageID 8 is MenuBtn. Values are not XML-escaped.
            return "<MenuDataSet><Ver TopMenuName=\"Top\" FontID=\"1\" VerFontID=\"1\" TitleBkImageID=\"1\" MenuBkImageID=\"2\" "
                + "ScrollBarImageID=\"3\" F1BkImageID=\"4\" F2BkImageID=\"5\" F3BkImageID=\"6\" F4BkImageID=\"7\" " + ver + " />"
                + "<Font><ID>1</ID><Name>DejaVu Sans</Name><Size>100</Size></Font>"
                + string.Concat(new[] { "Title", "MenuBk", "ScrollBar", "F1", "F2", "F3", "F4", "MenuBtn" }.Select((p, i) => "<Image><ID>" + (i + 1) + "</ID><Path>" + p + ".png</Path></Image>"))
                + string.Concat(rows) + "</MenuDataSet>";
        }

        public static string Row(string menu, string command, string title, string exe = "", string option = "", string plugin = "")
        {
            return "<Menu><MenuName>" + menu + "</MenuName><BtnImageID>8</BtnImageID><Command>" + command + "</Command><ExePath>" + exe
                + "</ExePath><ExeOption>" + option + "</ExeOption><Plugin>" + plugin + "</Plugin><BtnTitle>" + title + "</BtnTitle></Menu>";
        }
    }

    public class MainFormTests
    {
        private static string Touch(string menu, string title, string file, string plugin = "")
        {
            return MenuWindow.Row(menu, "exec", title, "/usr/bin/touch", "{dir}/" + file, plugin);
        }

        /// <summary>
        /// The digit keys 1 to 9 pick rows in order. On Top, 5 is Sub, 8 is Focus and 9 is Reset.
        /// On Sub, 1 is Force reset and 9 is Deep.
        /// </summary>
        public static readonly string TestMenu = MenuWindow.MenuXml("ShowVer=\"2\" MenuFileVer=\"2.50\"",
            Touch("Top", "Digit", "digit"),
            Touch("Top", "Enter", "enter_$date$"),
            MenuWindow.Row("Top", "blank", ""),
            MenuWindow.Row("Top", "disable", "Disabled"),
            MenuWindow.Row("Top", "menu", "Sub", "Sub"),
            Touch("Top", "Plugin yes", "plugin_yes", "/bin/false"),
            Touch("Top", "Plugin no", "plugin_no", "/bin/true"),
            MenuWindow.Row("Top", "focus", "Focus", "/usr/bin/touch", "{dir}/focus"),
            MenuWindow.Row("Top", "reset", "Reset"),
            MenuWindow.Row("Sub", "forcereset", "Force reset"),
            MenuWindow.Row("Sub", "close", "Close"),
            MenuWindow.Row("Sub", "logoff", "Log off"),
            MenuWindow.Row("Sub", "off", "Off"),
            MenuWindow.Row("Sub", "tskmgr", "Task manager"),
            Touch("Sub", "Sub 6", "sub6"),
            Touch("Sub", "Sub 7", "sub7"),
            Touch("Sub", "Sub 8", "sub8"),
            MenuWindow.Row("Sub", "menu", "Deep", "Deep"),
            Touch("Deep", "Deep 1", "deep1"));

        [Fact]
        public void ShowsTheTopMenu()
        {
            using (MenuWindow menu = new MenuWindow())
            {
                // These expectations come from the shipped menu file.
                Assert.Equal("Main Menu", menu.Title.TitleText);
                Assert.Equal(new[] { "Date Stamp", "Date", "Tools", "Restart" }, menu.VisibleItems());
                Assert.True(menu.Item(3).IsFolderButton);
                Assert.False(menu.Item(1).IsFolderButton);
                Assert.Equal(0, menu.Title.ShowVer);
                Assert.Equal("1.00", menu.Title.MenuFileVer);
                Assert.Equal("Date Stamp", menu.Focused);
                Assert.False(menu.FuncEnabled("F1") || menu.FuncEnabled("F2") || menu.FuncEnabled("F3") || menu.FuncEnabled("F4"));
            }
        }

        [Fact]
        public void BlankAndDisabledRows()
        {
            using (MenuWindow menu = new MenuWindow(TestMenu))
            {
                Assert.Equal("Top", menu.Title.TitleText);
                Assert.Equal(2, menu.Title.ShowVer);
                Assert.Equal("2.50", menu.Title.MenuFileVer);
                Assert.False(menu.Item(3).Visible);
                // The hidden blank row keeps its slot. For example, tops of 0 and 40 put item 4 at
                // 120.
                Assert.Equal(menu.Item(2).Top + 2 * (menu.Item(2).Top - menu.Item(1).Top), menu.Item(4).Top);
                Assert.Equal(0, menu.Item(4).BtnStatus & 0x01);
                Assert.True(menu.FuncEnabled("F2") && menu.FuncEnabled("F3"));
                Assert.False(menu.FuncEnabled("F1") || menu.FuncEnabled("F4"));

                // Focus skips the blank and disabled rows, and a disabled row's digit does
                // nothing.
                menu.Keys("Down Down");
                Assert.Equal("Sub", menu.Focused);
                menu.Keys("4");
                Assert.Equal("Top", menu.Title.TitleText);
            }
            // With PressMenuItem set, the blank row takes no slot.
            using (MenuWindow menu = new MenuWindow(TestMenu.Replace("<Ver ", "<Ver PressMenuItem=\"1\" ")))
            {
                Assert.Equal(menu.Item(2).Top + menu.Item(2).Top - menu.Item(1).Top, menu.Item(4).Top);
            }
        }

        [Fact]
        public void DigitKeysRunTheirItems()
        {
            using (MenuWindow menu = new MenuWindow(TestMenu))
            {
                using (new RegistryValue(@"SOFTWARE\DORDARIO\ActiveMenu", "DisableKeyInput", 1))
                {
                    menu.Keys("1");
                    Assert.False(MenuWindow.Ran("digit"));
                }
                menu.Keys("1");
                Assert.True(MenuWindow.Ran("digit"));
                menu.Keys("2");
                Assert.True(MenuWindow.Ran("enter_" + DateTime.Now.ToString("yyyyMMdd")));

                // An item runs only when its plugin program fails: /bin/false lets it run,
                // /bin/true stops it.
                menu.Keys("6 7");
                Assert.True(MenuWindow.Ran("plugin_yes"));
                Assert.False(MenuWindow.Ran("plugin_no"));

                menu.Keys("5");
                Assert.Equal("Sub", menu.Title.TitleText);
                // F1 and F4 are enabled only below the top menu.
                Assert.True(menu.FuncEnabled("F1") && menu.FuncEnabled("F4"));

                menu.Keys("9");
                Assert.Equal("Deep", menu.Title.TitleText);
                menu.Keys("5");
                Assert.Equal("Deep", menu.Title.TitleText);
                menu.Keys("1");
                Assert.True(MenuWindow.Ran("deep1"));
            }
        }

        [Fact]
        public void UpDownWrapAndEnterExpandsAliases()
        {
            using (MenuWindow menu = new MenuWindow(TestMenu))
            {
                // Up and Down wrap between the first and last rows.
                menu.Keys("Up");
                Assert.Equal("Reset", menu.Focused);
                menu.Keys("Down Down");
                Assert.Equal("Enter", menu.Focused);
                menu.Keys("Down Up");
                Assert.Equal("Enter", menu.Focused);
                menu.Keys("Return");
                Assert.True(MenuWindow.Ran("enter_" + DateTime.Now.ToString("yyyyMMdd")));
            }
        }

        [Fact]
        public void BackTopAndScroll()
        {
            using (MenuWindow menu = new MenuWindow(TestMenu))
            {
                menu.Keys("Right");
                // Right, F13 and F3 scroll the screen up inside the panel; Left and F2 return it
                // to 0.
                Assert.True(menu.Screen.Bottom <= menu.Panel.Height && menu.Screen.Top < 0);
                menu.Keys("Left");
                Assert.Equal(0, menu.Screen.Top);
                menu.HandheldKey(NativeWindowClass.VK_F13);
                Assert.True(menu.Screen.Top < 0);
                menu.TapFuncButton("F2");
                Assert.Equal(0, menu.Screen.Top);
                menu.TapFuncButton("F3");
                int scrolled = menu.Screen.Top;
                Assert.True(scrolled < 0);

                menu.Keys("5");
                menu.Keys("9");
                Assert.Equal("Deep", menu.Title.TitleText);
                // Going back focuses the item that opened the submenu and restores the parent's
                // scroll position.
                menu.Keys("F1");
                Assert.Equal("Sub", menu.Title.TitleText);
                Assert.Equal("Deep", menu.Focused);
                menu.TapFuncButton("F1");
                Assert.Equal("Top", menu.Title.TitleText);
                Assert.Equal("Sub", menu.Focused);
                Assert.Equal(scrolled, menu.Screen.Top);

                menu.Keys("5 9");
                menu.HandheldKey(NativeWindowClass.VK_F14);
                Assert.Equal("Top", menu.Title.TitleText);
                Assert.False(menu.FuncEnabled("F1"));
            }
        }

        private static int Resets(StringWriter output)
        {
            return output.ToString().Split('\n').Count(line => line == "SysSoftReset");
        }

        [Fact]
        public void ResetAsksFirst()
        {
            // The console is restored in finally so that later tests print normally.
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                using (MenuWindow menu = new MenuWindow(TestMenu))
                {
                    // The answer is armed before the key because the box blocks in its own modal
                    // loop.
                    MenuWindow.AnswerBox("Cancel");
                    menu.Keys("9");
                    Assert.Equal(0, Resets(output));

                    MenuWindow.AnswerBox("OK");
                    menu.Keys("9");
                    Assert.True(MenuWindow.Until(() => Resets(output) == 1));

                    // Force reset does not ask, so no answer is armed.
                    menu.Keys("5 1");
                    Assert.True(MenuWindow.Until(() => Resets(output) == 2));
                }
            }
            finally
            {
                Console.SetOut(console);
            }
        }

        private static Color Drawn(Control item)
        {
            using (Bitmap bitmap = new Bitmap(item.Width, item.Height))
            {
                item.DrawToBitmap(bitmap, new Rectangle(0, 0, item.Width, item.Height));
                return bitmap.GetPixel(item.Width / 2, item.Height / 2);
            }
        }

        [Fact]
        public void AnItemResizedToNothingAndBackIsDrawnAgain()
        {
            using (MenuWindow menu = new MenuWindow(TestMenu))
            {
                CMenuButtonColtrol item = menu.Item(2);
                Size size = item.Size;
                Color skin = Drawn(item);
                // A width of 0 and back, then reassigning BtnStatus, must redraw the same centre
                // colour.
                item.Width = 0;
                item.Size = size;
                item.BtnStatus = item.BtnStatus;
                Assert.Equal(skin, Drawn(item));
            }
        }

        [Fact]
        public void AWindowThatDoesNotCloseIsLeftOpen()
        {
            using (MenuWindow menu = new MenuWindow())
            {
                menu.Form.Enabled = false;
                menu.Form.Close();
                Assert.False(menu.Form.IsDisposed);
            }
        }

        [Fact]
        public void OtherProgramsWindowsAreNotFoundHere()
        {
            using (MenuWindow menu = new MenuWindow(TestMenu))
            {
                menu.Keys("8");
                Assert.True(MenuWindow.Ran("focus"));

                // Sub's close, logoff, off and task manager rows must leave this window open on
                // Sub.
                menu.Keys("5 2 3 4 5");
                Assert.Equal("Sub", menu.Title.TitleText);
                Assert.True(menu.Form.Visible);
            }
        }

        [Fact]
        public void AMenuFileThatCannotBeReadEndsTheProgram()
        {
            string shipped = File.ReadAllText(MenuWindow.MenuFile);
            File.Delete(MenuWindow.MenuFile);
            string message = null;
            // The error box shows inside the constructor, so the timer starts first. Reflection
            // reads the box's private strings for a message containing "xml".
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 500;
            timer.Tick += delegate
            {
                foreach (Form box in Application.OpenForms.OfType<Form>().Where(f => !(f is MainForm)).ToArray())
                {
                    message = box.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Instance)
                        .Select(f => f.GetValue(box) as string).FirstOrDefault(s => s != null && s.Contains("xml"));
                    box.Close();
                }
            };
            timer.Start();
            try
            {
                MainForm form = new MainForm();
                timer.Stop();
                form.Show();
                MenuWindow.Pump(200);
                Assert.Equal("cannot open xml file", message);
                Assert.True(form.IsDisposed);
            }
            finally
            {
                File.WriteAllText(MenuWindow.MenuFile, shipped);
            }
        }
    }
}
