/*
 * Tests menu lookup by digit address, alias expansion, INI parsing and the clean-up of script-job
 * answer files, each against files the test writes and then removes or restores. MenuDataTests
 * writes the shared test menu into the build's ENV/INI folder before each test and deletes it
 * afterward. Because xUnit makes a new instance for every test, each test gets a fresh file and a
 * fresh MenuDataClass. AliasTests saves the two alias INI files when constructed and puts them
 * back on Dispose, and its WriteAliases helper is also used by JobLoaderTests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using JobLoader;
using Xunit;

namespace ActiveMenu.Tests
{
    public class MenuDataTests : IDisposable
    {
        /// <summary>
        /// The constructor of MenuDataClass gets only the file name, so the assertions rely on the
        /// menu having been written at this path first.
        /// </summary>
        private static readonly string TestFile = Path.Combine(Device.BuildDir, @"ENV/INI/ActiveMenuTest.xml");
        private MenuDataClass menuData;

        public MenuDataTests()
        {
            // The {dir} placeholder becomes MenuWindow.Dir, so the option paths the menu returns,
            // such as Dir + "/digit", point into that folder.
            File.WriteAllText(TestFile, MainFormTests.TestMenu.Replace("{dir}", MenuWindow.Dir));
            menuData = new MenuDataClass("ActiveMenuTest.xml");
        }

        public void Dispose()
        {
            File.Delete(TestFile);
        }

        /// <summary>
        /// Both outputs are preset to "unset", so a test can tell whether ExchangeMenuCommand wrote
        /// them: a result of 1 marks a command, 2 a submenu and 0 no entry.
        /// </summary>
        private int Exchange(string address, out string exePath, out string option)
        {
            exePath = option = "unset";
            return menuData.ExchangeMenuCommand(address, ref exePath, ref option);
        }

        [Fact]
        public void ExchangeMenuCommandFollowsTheAddress()
        {
            string exePath, option;
            // Each digit picks one item on one level, so "1" is item 1 of the top menu, a touch
            // command whose option is Dir/digit.
            Assert.Equal(1, Exchange("1", out exePath, out option));
            Assert.Equal("/usr/bin/touch", exePath);
            Assert.Equal(MenuWindow.Dir + "/digit", option);

            // "5" lands on a submenu, whose name comes back in exePath; "59" descends into it to
            // item 9, another submenu, and "591" reaches a command there.
            Assert.Equal(2, Exchange("5", out exePath, out option));
            Assert.Equal("Sub", exePath);
            Assert.Equal(2, Exchange("59", out exePath, out option));
            Assert.Equal("Deep", exePath);
            Assert.Equal(1, Exchange("591", out exePath, out option));
            Assert.Equal(MenuWindow.Dir + "/deep1", option);

            Assert.Equal(1, Exchange("53", out exePath, out option));
            Assert.Equal("logoff", exePath);
            Assert.Equal(1, Exchange("9", out exePath, out option));
            Assert.Equal("reset", exePath);

            // An empty address and unused digits give 0, and the last check shows that such a miss
            // leaves exePath untouched.
            Assert.Equal(0, Exchange("", out exePath, out option));
            Assert.Equal(0, Exchange("6", out exePath, out option));
            Assert.Equal(0, Exchange("3", out exePath, out option));
            Assert.Equal("unset", exePath);
        }

        [Fact]
        public void MenuNamesAndItemsAdded()
        {
            // The name returned is that of the menu holding the last digit's item: "Deep" for
            // "591", "Top" for "1".
            Assert.Equal("Deep", menuData.GetMenuNameFromAddress("591"));
            Assert.Equal("Top", menuData.GetMenuNameFromAddress("1"));

            // After clearing, the item's title is empty; the item added next is reachable at
            // address "1" again and brings its own title, command and option.
            menuData.ClearMenuItemData();
            Assert.Equal("", menuData.GetBtnTitle("Top", "1"));
            menuData.AddMenuItemData("Top", "Added", 1, 8, "exec", "/bin/true", "-x");
            string exePath, option;
            Assert.Equal(1, Exchange("1", out exePath, out option));
            Assert.Equal("/bin/true", exePath);
            Assert.Equal("-x", option);
            Assert.Equal("Added", menuData.GetBtnTitle("Top", "1"));
        }

        [Fact]
        public void ThePanelTakesAddressesAndCommands()
        {
            // The window is built from the raw menu text and disposed at the end of the block.
            using (MenuWindow menu = new MenuWindow(MainFormTests.TestMenu))
            {
                // Loading address "59" and showing it makes "Deep" the title and enables F1; a
                // "menu" command with "main" returns to "Top", and an "exec" command starts touch
                // to create the marker that Ran checks.
                menu.Panel.AddMenuDFromAddressNo("59");
                menu.Panel.ShowMenu();
                Assert.Equal("Deep", menu.Title.TitleText);
                Assert.True(menu.FuncEnabled("F1"));

                menu.Panel.ExecuteCommand("menu", "main", "");
                Assert.Equal("Top", menu.Title.TitleText);

                menu.Panel.ExecuteCommand("exec", "/usr/bin/touch", MenuWindow.Dir + "/command");
                Assert.True(MenuWindow.Ran("command"));
            }
        }
    }

    public class AliasTests : IDisposable
    {
        private const string EnvDir = "/Application Data/DORDARIO/ENV";
        private static readonly string[] Files = { EnvDir + "/JobLoaderLocal.ini", EnvDir + "/JobLoaderSystem.ini" };
        /// <summary>
        /// Holds each file's text from before the test, or null where the file did not exist.
        /// </summary>
        private string[] saved = new string[2];

        public AliasTests()
        {
            Directory.CreateDirectory(EnvDir);
            for (int i = 0; i < Files.Length; i++)
            {
                // The alias files are read and written as UTF-16.
                saved[i] = File.Exists(Files[i]) ? File.ReadAllText(Files[i], Encoding.Unicode) : null;
            }
        }

        public void Dispose()
        {
            for (int i = 0; i < Files.Length; i++)
            {
                // A file that was missing before the test is deleted rather than left with the
                // test's contents.
                if (saved[i] == null)
                {
                    File.Delete(Files[i]);
                }
                else
                {
                    File.WriteAllText(Files[i], saved[i], Encoding.Unicode);
                }
            }
        }

        /// <summary>
        /// The first text goes to the local file and the second to the system file.
        /// </summary>
        internal static void WriteAliases(string local, string system)
        {
            File.WriteAllText(Files[0], local, Encoding.Unicode);
            File.WriteAllText(Files[1], system, Encoding.Unicode);
        }

        [Fact]
        public void ReservedThenLocalThenSystemUntilNothingChanges()
        {
            // Both files declare ver=1.00; without that they are not used, as the last step of
            // this test shows.
            WriteAliases("ver=1.00\r\nplace=local\r\nnested=$place$_$both$\r\n", "ver=1.00\r\nplace=system\r\nboth=sys\r\nonly=system\r\ndate=no\r\n");
            JobLoaderClass jobLoader = new JobLoaderClass();

            // $date$ gives today's date even though the system file defines date=no, so the
            // reserved names come first; place resolves to the local value and only to the system
            // one.
            Assert.Equal(DateTime.Now.ToString("yyyyMMdd") + " local system", jobLoader.ExchangeData("$date$ $place$ $only$"));
            // nested expands to "$place$_$both$" and then again to "local_sys", so expansion
            // repeats until the text stops changing; an unknown alias becomes empty.
            Assert.Equal("local_sys/", jobLoader.ExchangeData("$nested$/$unknown$"));
            Assert.Equal(System.Globalization.CultureInfo.CurrentCulture.Name, jobLoader.ExchangeData("$culture$"));
            Assert.Matches("^[0-9]{6}$", jobLoader.ExchangeData("$time$"));
            // A lone dollar sign without a closing one stays as it is.
            Assert.Equal("a $ b", jobLoader.ExchangeData("a $ b"));

            // With local at version 2.00 and system giving no version, neither file supplies
            // place, so it expands to nothing; a new instance makes sure the rewritten files are
            // the ones read.
            WriteAliases("ver=2.00\r\nplace=local\r\n", "place=system\r\n");
            Assert.Equal("[]", new JobLoaderClass().ExchangeData("[$place$]"));
        }
    }

    public class IniFileTests
    {
        [Fact]
        public void ReadsSectionsAndKeys()
        {
            string path = Path.GetTempFileName();
            // The text checks case-insensitive names, spaces removed inside key names, trimmed
            // values, values holding '=', a comment after a section header and a non-numeric
            // integer.
            File.WriteAllText(path, "[Main]\nName = Menu One\n  Long Key = a=b\nCount=12\nBad=x1\n[Other] ;comment\nname=two\n");
            IniFileAccessClass ini = new IniFileAccessClass();
            ini.Filename = path;

            Assert.True(ini.Read());
            Assert.Equal("Menu One", ini.GetString("main", "NAME"));
            Assert.Equal("two", ini.GetString("Other", "Name"));
            Assert.Equal("a=b", ini.GetString("Main", "LongKey"));
            Assert.Equal("", ini.GetString("Main", "Missing"));
            Assert.Equal(12, ini.GetInt("Main", "Count", 5));
            // GetInt falls back to the given default both for "x1" and for a missing key.
            Assert.Equal(5, ini.GetInt("Main", "Bad", 5));
            Assert.Equal(5, ini.GetInt("Main", "Missing", 5));
            File.Delete(path);

            // Once the file is gone, Read fails and Enable stays false.
            ini = new IniFileAccessClass();
            ini.Filename = path;
            Assert.False(ini.Read());
            Assert.False(ini.Enable);
        }
    }

    // HTCommonClass, which ActiveMenu compiles in: the answers and requests of its script jobs.
    public class HTCommonTests
    {
        /// <summary>
        /// The type is found by its name in the assembly that holds MainForm and is called by
        /// reflection.
        /// </summary>
        private static readonly Type Common = typeof(MainForm).Assembly.GetType("RalsaRa.HTCommonClass");
        private object common = Activator.CreateInstance(Common);

        private object Call(string method, params object[] args)
        {
            return Common.GetMethod(method).Invoke(common, args);
        }

        [Fact]
        public void AnswersAreReadAndDeletedButTheZeroOnes()
        {
            string requests = (string)Call("GetRequestSMFolder"), answers = (string)Call("GetAnswerSMFolder");
            string[] kept = { Path.Combine(requests, "555_00000000.req"), Path.Combine(answers, "555_00000000.ans") };
            string answer = Path.Combine(answers, "555_1234.ans");
            // The answer's second line is "-30;a;b", and GetGPSResult returns "a;b" from it.
            File.WriteAllLines(answer, new[] { "10;x", "-30;a;b" });
            File.WriteAllText(Path.Combine(requests, "555_1234.req"), "");
            Array.ForEach(kept, file => File.WriteAllText(file, ""));

            Assert.Equal("a;b", Call("GetGPSResult", "555", "1234"));
            // Opening the answer with FileShare.None succeeds only if GetGPSResult has closed the
            // file.
            new FileStream(answer, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();

            // DeleteAllResult removes the answer and request of job 1234 but keeps the files with
            // the all-zero number.
            Call("DeleteAllResult", "555");
            Assert.False(File.Exists(answer) || File.Exists(Path.Combine(requests, "555_1234.req")));
            Assert.True(kept.All(File.Exists));
            Array.ForEach(kept, File.Delete);
        }
    }
}
