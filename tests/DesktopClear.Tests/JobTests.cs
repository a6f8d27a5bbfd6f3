/*
 * Runs the built DesktopClear program as a separate process inside a throwaway folder tree and
 * checks what it moves, where it moves it, and what it logs. Sandbox copies the program into
 * Root/prog and points HOME at Root/home, so the program sees Root/home/Desktop as its desktop.
 * Make builds entries with chosen last-write times. Each test builds a Sandbox, calls Make, then
 * Start, then inspects folders through Left and the Day and Month path helpers. The last test
 * instead constructs Config in-process and checks that settings survive a save and reload.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace DesktopClear.Tests
{
    /// <summary>
    /// A copy of the built program in a temp folder, started with HOME pointed at a temp folder
    /// holding Desktop, deleted with its contents when disposed.
    /// </summary>
    internal class Sandbox : IDisposable
    {
        /// <summary>
        /// CreateTempSubdirectory gives every Sandbox its own fresh folder, so tests running side
        /// by side never share paths.
        /// </summary>
        internal readonly string Root = Directory.CreateTempSubdirectory("dc").FullName;
        internal string Prog => Path.Combine(Root, "prog");
        internal string Desktop => Path.Combine(Root, "home", "Desktop");
        internal string Ini => Path.Combine(Prog, "DesktopClear.ini");
        internal string Lang = "C.UTF-8";
        /// <summary>
        /// Month gives under/year/two-digit month, and Day adds the two-digit day, all from local
        /// time. These mirror the dated destination folders the tests expect the program to create.
        /// </summary>
        internal static string Month(string under) =>
            Path.Combine(under, DateTime.Now.ToString("yyyy"), DateTime.Now.ToString("MM"));
        internal static string Day(string under) => Path.Combine(Month(under), DateTime.Now.ToString("dd"));

        internal Sandbox()
        {
            Directory.CreateDirectory(Desktop);
            Directory.CreateDirectory(Prog);
            // Only the dll and its runtimeconfig are copied, so the ini and the dated folders that
            // tests look for under Prog come from the program itself.
            foreach (var f in new[] { "DesktopClear.dll", "DesktopClear.runtimeconfig.json" })
            {
                File.Copy(Path.Combine(AppContext.BaseDirectory, f), Path.Combine(Prog, f));
            }
        }

        /// <summary>Creates a file, or a folder for a name ending in "/", under Root, last written at the time given.</summary>
        internal string Make(string path, DateTime? lastWrite = null)
        {
            var full = Path.Combine(Root, path);
            // TrimEnd makes a name ending in "/" create its parent here, while the folder itself
            // is created below.
            Directory.CreateDirectory(Path.GetDirectoryName(full.TrimEnd('/')));
            if (path.EndsWith("/"))
            {
                Directory.CreateDirectory(full);
            }
            else
            {
                // Each file's content is its relative path, which lets a test tell apart two files
                // of the same name.
                File.WriteAllText(full, path);
            }
            // The default time is 30 days back, older than the 7-day default. Creating a child
            // changes its folder's time, so tests Make a folder after its contents to reset the
            // folder's time.
            Directory.SetLastWriteTime(full, lastWrite ?? DateTime.Today.AddDays(-30));
            return full.TrimEnd('/');
        }

        /// <summary>Writes DesktopClear.ini when lines are given, then runs the program.</summary>
        internal (int Code, string Output) Start(params string[] ini)
        {
            // With no lines given, the ini is left untouched, and on a first run there is none.
            if (ini.Length > 0)
            {
                File.WriteAllLines(Ini, ini);
            }
            // DOTNET_HOST_PATH names the running dotnet host when set; otherwise "dotnet" is
            // resolved from PATH.
            var psi = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            psi.ArgumentList.Add(Path.Combine(Prog, "DesktopClear.dll"));
            psi.Environment["HOME"] = Path.Combine(Root, "home");
            // With XDG_CONFIG_HOME removed, only the sandbox HOME can steer the program's
            // home-relative paths.
            psi.Environment.Remove("XDG_CONFIG_HOME");
            psi.Environment["LC_ALL"] = Lang;
            using var p = Process.Start(psi);
            // stderr is drained asynchronously while stdout is read to the end, so neither pipe
            // can fill and stall the child.
            var error = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            return (p.ExitCode, output + error.Result);
        }

        public void Dispose() => Directory.Delete(Root, true);

        /// <summary>
        /// Returns bare names sorted ordinally, e.g. ".hidden" before "new.txt", so expected arrays
        /// compare in a fixed order.
        /// </summary>
        internal string[] Left(string dir) =>
            Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
    }

    public class JobTests
    {
        [Fact]
        public void FirstRunWritesDefaultsAndClearsOldEntries()
        {
            using var s = new Sandbox();
            // The file is made before its folder so that oldDir keeps the 30-day time.
            s.Make("home/Desktop/oldDir/sub/f.txt");
            s.Make("home/Desktop/oldDir/");
            s.Make("home/Desktop/old.txt");
            s.Make("home/Desktop/x.lnk");
            s.Make("home/Desktop/.hidden");
            s.Make("home/Desktop/new.txt", DateTime.Now);

            var (code, output) = s.Start();

            Assert.Equal(0, code);
            Assert.Contains("終了", output);
            // Defaults are written in this exact order, with the key spelled "exculded" as the
            // program reads it.
            Assert.Equal(new[] { "oldDayCnt=7", "isDay=true", "isDesktop=true", "isToDir=true", "exculded=.lnk", "dirs=", "toDir=" },
                File.ReadAllLines(s.Ini));
            var day = Sandbox.Day(s.Prog);
            Assert.True(File.Exists(Path.Combine(day, "old.txt")));
            Assert.True(File.Exists(Path.Combine(day, "oldDir", "sub", "f.txt")));
            // The hidden file, the recent file and the .lnk file all stay behind, while old.txt
            // and oldDir move.
            Assert.Equal(new[] { ".hidden", "new.txt", "x.lnk" }, s.Left(s.Desktop));
        }

        [Fact]
        public void ChosenFoldersGoUnderToDir()
        {
            using var s = new Sandbox();
            var a = Path.GetDirectoryName(s.Make("A/a.txt"));
            var b = Path.GetDirectoryName(s.Make("B/b.txt"));
            s.Make("home/Desktop/d.txt");
            var to = Path.Combine(s.Root, "T");

            // The space after the comma in dirs checks that listed folders are still found. With
            // isDesktop=false, d.txt stays put, and nothing is created under Prog.
            s.Start("isDesktop=false", "isToDir=false", "dirs=" + a + ", " + b, "toDir=" + to);

            Assert.Equal(new[] { "a.txt", "b.txt" }, s.Left(Sandbox.Day(to)));
            Assert.Equal(new[] { "d.txt" }, s.Left(s.Desktop));
            Assert.False(Directory.Exists(Sandbox.Month(s.Prog)));
        }

        [Fact]
        public void OneFolderADayOrOneARun()
        {
            using var s = new Sandbox();
            s.Make("home/Desktop/first.txt");
            s.Start("isDay=true");
            s.Make("home/Desktop/second.txt");

            // A second isDay=true run on the same day leaves the old second.txt on the desktop.
            s.Start("isDay=true");
            Assert.Equal(new[] { "second.txt" }, s.Left(s.Desktop));

            // Under another locale, the per-run folder name is still the day plus six digits, so
            // its format does not follow culture.
            s.Lang = "bs_BA.UTF-8";
            s.Start("isDay=false");
            // Inside the month folder, the per-run folder is the only entry besides the day
            // folder.
            var run = Directory.GetDirectories(Sandbox.Month(s.Prog)).Single(d => d != Sandbox.Day(s.Prog));
            Assert.Matches("^" + DateTime.Now.ToString("dd") + @"\d{6}$", Path.GetFileName(run));
            Assert.Equal(new[] { "second.txt" }, s.Left(run));
        }

        [Fact]
        public void RulesOfWhatMoves()
        {
            using var s = new Sandbox();
            s.Make("home/Desktop/new.txt", DateTime.Now);
            s.Make("home/Desktop/a.bak.txt");
            s.Make("home/Desktop/b~");
            s.Make("home/Desktop/.hidden");

            // oldDayCnt=0 moves even new.txt, so the empty items in ".bak,,~," exclude nothing.
            // a.bak.txt stays although it ends in .txt, so ".bak" matches inside the name.
            s.Start("oldDayCnt=0", "exculded=.bak,,~,");

            Assert.Equal(new[] { "new.txt" }, s.Left(Sandbox.Day(s.Prog)));
            Assert.Equal(new[] { ".hidden", "a.bak.txt", "b~" }, s.Left(s.Desktop));
        }

        [Fact]
        public void CutoffIsMidnightAtTheStartOfDayTodayMinusOldDayCntPlusOne()
        {
            using var s = new Sandbox();
            // With oldDayCnt=3 the cutoff is today minus 2 days at midnight. An entry dated
            // exactly at the cutoff stays, and one second earlier moves.
            var cutoff = DateTime.Today.AddDays(-2);
            s.Make("home/Desktop/atCutoff/", cutoff);
            s.Make("home/Desktop/before.txt", cutoff.AddSeconds(-1));

            s.Start("oldDayCnt=3");

            Assert.Equal(new[] { "before.txt" }, s.Left(Sandbox.Day(s.Prog)));
            Assert.Equal(new[] { "atCutoff" }, s.Left(s.Desktop));
        }

        [Fact]
        public void MoveLogIsAppendedToYearAndMonthLists()
        {
            using var s = new Sandbox();
            s.Make("home/Desktop/d/");
            s.Make("home/Desktop/f.txt");
            // The month list already holds "earlier", and the program appends to it.
            var monthList = Path.Combine(Directory.CreateDirectory(Sandbox.Month(s.Prog)).FullName, "list.txt");
            File.WriteAllLines(monthList, new[] { "earlier" });

            s.Start();

            var yearList = Path.Combine(s.Prog, DateTime.Now.ToString("yyyy"), "list.txt");
            foreach (var lines in new[] { File.ReadAllLines(yearList), File.ReadAllLines(monthList).Skip(1).ToArray() })
            {
                // Each appended block holds the destination folder, a timestamp, then the moved
                // names. Index 1 is skipped here and checked for its yyyy/MM/dd HH:mm:ss shape
                // below.
                Assert.Equal(new[] { Sandbox.Day(s.Prog), "d", "f.txt" }, lines.Where((l, n) => n != 1));
                Assert.Matches(@"^\d{4}/\d\d/\d\d \d\d:\d\d:\d\d$", lines[1]);
            }
            Assert.Equal("earlier", File.ReadLines(monthList).First());
        }

        [Fact]
        public void NameAlreadyInDestinationStaysAndTheRestMove()
        {
            using var s = new Sandbox();
            var a = Path.GetDirectoryName(s.Make("A/same.txt"));
            s.Make("A/other.txt");
            var b = Path.GetDirectoryName(s.Make("B/same.txt"));
            s.Make("A/sameDir/f.txt");
            s.Make("A/sameDir/");
            s.Make("B/sameDir/f.txt");
            s.Make("B/sameDir/");

            // A is swept before B, so B's same.txt and sameDir already exist at the destination,
            // stay in B, and are named in the output.
            var (code, output) = s.Start("isDesktop=false", "dirs=" + a + "," + b);

            Assert.Equal(0, code);
            Assert.Equal(new[] { "other.txt", "same.txt", "sameDir" }, s.Left(Sandbox.Day(s.Prog)));
            Assert.Equal(new[] { "same.txt", "sameDir" }, s.Left(b));
            // The content shows the moved sameDir came from A.
            Assert.Equal("A/sameDir/f.txt", File.ReadAllText(Path.Combine(Sandbox.Day(s.Prog), "sameDir", "f.txt")));
            Assert.Contains("same.txt ", output);
            Assert.Contains("sameDir ", output);
            Assert.Contains("終了", output);
        }

        [Fact]
        public void NonNumericOldDayCntStopsBeforeAnythingMoves()
        {
            using var s = new Sandbox();
            s.Make("home/Desktop/old.txt");

            // A non-numeric day count ends the run with a nonzero code, before the completion
            // marker and before any folder is made.
            var (code, output) = s.Start("oldDayCnt=seven");

            Assert.NotEqual(0, code);
            Assert.DoesNotContain("終了", output);
            Assert.Equal(new[] { "old.txt" }, s.Left(s.Desktop));
            Assert.False(Directory.Exists(Sandbox.Month(s.Prog)));
        }

        /// <summary>Config reads DesktopClear.ini beside DesktopClear.dll, here the test's own build folder.</summary>
        [Fact]
        public void SavedSettingsReadBackTheSame()
        {
            var ini = Path.Combine(AppContext.BaseDirectory, "DesktopClear.ini");
            File.WriteAllLines(ini, new[] { "oldDayCnt=3", "isDay=false", "isDesktop=false", "isToDir=false",
                "exculded=.lnk,.tmp", "dirs=/a,/b", "toDir=/to" });
            try
            {
                // saved loads the ini, SaveConfig writes it back, and read loads the result. Every
                // field, including targetDir from the dirs line, must match the original values.
                var saved = new Config();
                saved.SaveConfig();
                var read = new Config();

                Assert.Equal(("3", false, false, false, ".lnk,.tmp", "/a,/b", "/to"),
                    (read.oldDayCnt, read.isDay, read.isDesktop, read.isToDir, read.exculded, read.targetDir, read.toDir));
                Assert.Equal(saved.exculdeds, read.exculdeds);
            }
            finally
            {
                // Deleting the ini in finally keeps the build folder free of it even when an
                // assertion fails.
                File.Delete(ini);
            }
        }
    }
}
