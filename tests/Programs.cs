using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ActiveMenu.Tests
{
    // Runs a program of the suite from build/ as README.md says, and reads what the device stand-in prints.
    public static class Device
    {
        public static readonly string BuildDir = Path.GetDirectoryName(typeof(Device).Assembly.Location);

        public static string Run(string program, string args = "", string keysDown = "")
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + Path.Combine(BuildDir, program) + "\" " + args);
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            info.EnvironmentVariables["MONO_IOMAP"] = "all";
            info.EnvironmentVariables["DEVICE_KEYS_DOWN"] = keysDown;
            using (Process process = Process.Start(info))
            {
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

    public class MenuKeyPusherTests
    {
        [Fact]
        public void PressesTheMenuKey()
        {
            Assert.Equal("keybd_event 0x8F down\nkeybd_event 0x8F up\n", Device.Run("MenuKeyPusher.exe"));
        }
    }

    public class JobLoaderTests
    {
        [Fact]
        public void RunsTheJobFileAndDeletesIt()
        {
            string marker = Path.Combine(Path.GetTempPath(), "JobLoaderTest_" + DateTime.Now.ToString("yyyyMMdd"));
            File.Delete(marker);
            string job = Device.WriteJob("ver=1.00\r\nexe=/usr/bin/touch\r\nargv=" + Path.GetTempPath() + "JobLoaderTest_$date$\r\n");

            string output = Device.Run("JobLoader.exe", job);

            Assert.False(File.Exists(job));
            Assert.Contains("MoLog I ActiveSecurity Execute JobLoader: Exec=/usr/bin/touch Args=" + marker, output);
            Assert.True(File.Exists(marker));
            File.Delete(marker);
        }
    }
}
