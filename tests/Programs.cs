/*
 * Runs the built programs under mono as separate processes and checks their printed lines, their
 * windows, and the files and registry values they leave. Device starts a program with a chosen set
 * of keys reported as held down, and Run collects everything it prints. ShowsTheMenuWindow waits
 * with xdotool for the menu window, and WriteJob writes a job file in UTF-16. RegistryValue sets a
 * value for the length of a using block and restores it afterward. JobLoaderTests keeps an
 * AliasTests instance so the alias files are saved and restored around each test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ActiveMenu.Tests
{
    // Runs a program of the suite from build/ as README.md says, and reads what the device stand-in prints.
    public static class Device
    {
        /// <summary>
        /// Programs are expected next to the test assembly.
        /// </summary>
        public static readonly string BuildDir = Path.GetDirectoryName(typeof(Device).Assembly.Location);

        public static Process Start(string program, string args = "", string keysDown = "")
        {
            // The program path is quoted, but args are appended raw, so callers must quote
            // arguments that contain spaces.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(BuildDir, program) + "\" " + args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            // MONO_IOMAP=all lets Mono resolve Windows-style paths regardless of case and
            // separators; DEVICE_KEYS_DOWN is set even when empty, so the child never inherits a
            // value from the test runner.
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["DEVICE_KEYS_DOWN"] = keysDown;
            return Process.Start(info);
        }

        public static bool ShowsTheMenuWindow(Process program)
        {
            // --sync waits until a visible window of this process titled exactly ActiveMenu
            // exists, timeout caps that at 20 seconds, and exit code 0 means it was found.
            Process search = Process.Start("sh", "-c 'timeout 20 xdotool search --sync --onlyvisible --pid " + program.Id + " --name ^ActiveMenu$ >/dev/null'");
            search.WaitForExit();
            return search.ExitCode == 0;
        }

        public static string Run(string program, string args = "", string keysDown = "")
        {
            using (Process process = Start(program, args, keysDown))
            {
                // Output is read to the end before waiting, so a full pipe cannot stall the child.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public static string WriteJob(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text, Encoding.Unicode);
            return path;
        }
    }

    public class ActiveMenuProgramTests
    {
        [Fact]
        public void TenTapsAtTheTitlesRightEdgeEndTheProgram()
        {
            using (Process menu = Device.Start("ActiveMenu.exe"))
            {
                try
                {
                    Assert.True(Device.ShowsTheMenuWindow(menu));
                    // Nine taps at the right edge followed by one elsewhere must not end the
                    // program, while ten in a row there must end it within ten seconds.
                    MenuWindow.XDoTool("mousemove 235 10 click --repeat 9 1 mousemove 100 10 click 1");
                    Assert.False(menu.WaitForExit(3000));
                    MenuWindow.XDoTool("mousemove 235 10 click --repeat 10 1");
                    Assert.True(menu.WaitForExit(10000));
                }
                finally
                {
                    // A program still running after a failed assertion is killed so it does not
                    // outlive the test.
                    if (!menu.HasExited)
                    {
                        menu.Kill();
                    }
                }
            }
        }
    }

    public class MenuKeyPusherTests
    {
        [Fact]
        public void PressesTheMenuKey()
        {
            Assert.Equal("keybd_event 0x8F down\nkeybd_event 0x8F up\n", Device.Run("MenuKeyPusher.exe"));
        }
    }

    // Sets a registry value of Mono's Registry.LocalMachine for a test and puts back what was there.
    public class RegistryValue : IDisposable
    {
        private string key, name;
        private object saved;

        public RegistryValue(string key, string name, object value)
        {
            this.key = key;
            this.name = name;
            using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(key))
            {
                // saved is null when the value did not exist, and Dispose then deletes the value,
                // ignoring a missing one, instead of restoring it.
                saved = regKey.GetValue(name);
                regKey.SetValue(name, value);
            }
        }

        public void Dispose()
        {
            using (RegistryKey regKey = Registry.LocalMachine.CreateSubKey(key))
            {
                if (saved == null)
                {
                    regKey.DeleteValue(name, false);
                }
                else
                {
                    regKey.SetValue(name, saved);
                }
            }
        }
    }

    public class JobLoaderTests : IDisposable
    {
        private static readonly string Marker = Path.Combine(MenuWindow.Dir, "job");
        /// <summary>
        /// Constructing AliasTests saves the alias files now, and Dispose restores them.
        /// </summary>
        private AliasTests aliases = new AliasTests();

        public JobLoaderTests()
        {
            Directory.CreateDirectory(MenuWindow.Dir);
            // The marker is removed first, so its presence afterward proves the job ran.
            File.Delete(Marker);
        }

        public void Dispose()
        {
            aliases.Dispose();
        }

        private static string Job(string argv, string exe = "/usr/bin/touch", string ver = "1.00")
        {
            // A job is three CRLF lines giving the version, the program and its argument; by
            // default it touches a file under version 1.00.
            return Device.WriteJob("ver=" + ver + "\r\nexe=" + exe + "\r\nargv=" + argv + "\r\n");
        }

        [Fact]
        public void RunsTheJobFileAndDeletesIt()
        {
            string job = Job(Marker);

            string output = Device.Run("JobLoader.exe", job);

            Assert.False(File.Exists(job));
            Assert.True(File.Exists(Marker));
            // A successful run prints one log line with the program, its arguments and the exit
            // code 0(0x0).
            Assert.Equal("MoLog I ActiveSecurity Execute JobLoader: Exec=/usr/bin/touch Args=" + Marker + " 0(0x0)\n", output);
        }

        [Fact]
        public void ExpandsAliases()
        {
            // tool refers to bin, which the local file sets to "local" and the system file to
            // "bin"; the local value wins, giving /usr/local/touch.
            AliasTests.WriteAliases("ver=1.00\r\ntool=/usr/$bin$/touch\r\nbin=local\r\n", "ver=1.00\r\nbin=bin\r\nname=$id$_$date$\r\n");
            using (new RegistryValue(@"SOFTWARE\DORDARIO\ActiveSecurity", "username", "alice"))
            {
                // $id$ in name comes from the username value set just above, $date$ is today's
                // date and $unknown$ becomes empty.
                string output = Device.Run("JobLoader.exe", Job(MenuWindow.Dir + "/$name$_$unknown$", "$tool$"));

                Assert.Contains("Exec=/usr/local/touch Args=" + MenuWindow.Dir + "/alice_" + DateTime.Now.ToString("yyyyMMdd") + "_ 0(0x0)", output);
                // The expanded program is not expected to start, so an error line is checked as
                // well.
                Assert.Contains("MoLog E ActiveSecurity Execute JobLoader: Cannot execute", output);
            }
        }

        [Fact]
        public void StartsNothingWithoutAVersionOrAnArgument()
        {
            // A job with version 2.00 is neither run nor deleted, and a run without a job argument
            // prints nothing.
            string job = Job(Marker, ver: "2.00");
            Assert.Equal("", Device.Run("JobLoader.exe", job));
            Assert.True(File.Exists(job));
            Assert.False(File.Exists(Marker));
            Assert.Equal("", Device.Run("JobLoader.exe"));
        }

        [Fact]
        public void TheZeroKeyWritesTheDebugLogInstead()
        {
            const string debugDir = "/flashdisk/menudebug";
            bool made = !Directory.Exists(debugDir);
            Directory.CreateDirectory(debugDir);
            string log = Path.Combine(debugDir, "debuglog.txt");
            string before = File.Exists(log) ? File.ReadAllText(log, Encoding.Unicode) : "";
            try
            {
                // With these keys reported as held down, nothing is printed or run; instead a
                // tab-separated line ending in program, executable and argument is appended to
                // debuglog.txt.
                Assert.Equal("", Device.Run("JobLoader.exe", Job(Marker), "13,48"));
                Assert.False(File.Exists(Marker));
                Assert.EndsWith("\tJobLoader\t/usr/bin/touch\t" + Marker + Environment.NewLine, File.ReadAllText(log, Encoding.Unicode));
            }
            finally
            {
                // The log's earlier text is put back, and /flashdisk is deleted when the debug
                // folder did not exist before the test.
                File.WriteAllText(log, before, Encoding.Unicode);
                if (made)
                {
                    Directory.Delete("/flashdisk", true);
                }
            }
        }
    }

    public class ActiveMenuSwitcherTests
    {
        private const string LasSd = @"Comm\Security\LASSD\LAP";
        private const string WindowsKey = "keybd_event 0x5B down\nkeybd_event 0x5B up\n";

        [Fact]
        public void PressesTheWindowsKeyWhereNoMenuRuns()
        {
            // EnableActiveMenu 2, and 1 together with either DisableMenuKey setting, all lead the
            // switcher to press only the Windows key.
            using (new RegistryValue(LasSd, "EnableActiveMenu", 2))
            {
                Assert.Equal(WindowsKey, Device.Run("ActiveMenuSwitcher.exe"));
            }
            using (new RegistryValue(LasSd, "EnableActiveMenu", 1))
            {
                using (new RegistryValue(@"SOFTWARE\DORDARIO\ActiveMenu", "DisableMenuKey", 0))
                {
                    Assert.Equal(WindowsKey, Device.Run("ActiveMenuSwitcher.exe", "show"));
                }
                using (new RegistryValue(@"SOFTWARE\DORDARIO\ActiveMenu", "DisableMenuKey", 1))
                {
                    Assert.Equal(WindowsKey, Device.Run("ActiveMenuSwitcher.exe"));
                }
            }
        }

        [Fact]
        public void OpensTheMenuWindow()
        {
            using (new RegistryValue(LasSd, "EnableActiveMenu", 0))
            {
                // Started directly, so nothing is redirected and the device environment variables
                // are not set.
                Process switcher = Process.Start("mono", Path.Combine(Device.BuildDir, "ActiveMenuSwitcher.exe"));
                try
                {
                    Assert.True(Device.ShowsTheMenuWindow(switcher));
                    // Unlike ActiveMenu.exe started alone, ten taps at the right edge do not end
                    // the switcher within three seconds.
                    MenuWindow.XDoTool("mousemove 235 10 click --repeat 10 1");
                    Assert.False(switcher.WaitForExit(3000));
                }
                finally
                {
                    switcher.Kill();
                }
            }
        }
    }
}
