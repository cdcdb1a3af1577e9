/*
 * Tests the updater's process helpers by running real executables from fresh temp folders. StandIn
 * creates a runnable shell script. The installer test runs UpdateProcess on the script's folder
 * and reads back the arguments that the script wrote beside itself. The Outlook tests check that
 * start returns before the script finishes, and that stop ends a running sleep named Outlook. The
 * Installer subclass exposes the protected start info for direct checks. The last test loads the
 * updater's internal resources by reflection and resolves its progress strings in German.
 */
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Sysato.Outlook.Updater.Logic;
using Sysato.Outlook.Updater.ViewModels;
using Xunit;

namespace Sysato.Tests.Updater
{
    // The installer and Outlook are harmless stand-ins written to a temporary folder: shell scripts
    // (made executable by overwriting a copy of /bin/true) or a copy of /bin/sleep named Outlook.
    // Mono turns the Windows '\' of the updater's paths into '/'.
    public class UpdaterTests
    {
        private static string StandIn(string name, string script)
        {
            // A random folder per call keeps runs and tests from colliding on file names.
            string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            string path = Path.Combine(Directory.CreateDirectory(folder).FullName, name);
            // The copy keeps /bin/true's execute permission. The next line replaces only the
            // contents, so the script can be run directly.
            File.Copy("/bin/true", path);
            File.WriteAllText(path, "#!/bin/sh\n" + script + "\n");
            return path;
        }

        private class Installer : ExtractExeProcess
        {
            public Installer() : base("setup") { }
            /// <summary>
            /// Exposes the protected processInfo field so the test can read the settings.
            /// </summary>
            public ProcessStartInfo Info { get { return processInfo; } }
        }

        [Fact]
        public void UpdateRunsTheDownloadedInstallerSilentlyAndWaitsForIt()
        {
            // The installer is run from where the view model downloads it to.
            string downloaded = (string)typeof(UpdaterViewModel).GetField("fileName", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            // The script sleeps half a second before writing its arguments to "<script>.args". The
            // file can only be read afterwards if Run waited for the installer.
            string installer = StandIn(downloaded, "sleep 0.5; echo \"$@\" > \"$0.args\"");

            new UpdateProcess(Path.GetDirectoryName(installer)).Run();

            // echo appends a newline, hence the trailing "\n" after the silent-install switches.
            Assert.Equal("/exenoui /qn /norestart\n", File.ReadAllText(installer + ".args"));
        }

        [Fact]
        public void InstallerArgumentsAndSettingsDoNotDependOnTheArgumentGiven()
        {
            var installer = new Installer();
            // "/other" is expected to be absent from Arguments afterwards.
            installer.AddArgument("/other");
            installer.SetAdditionalSettings();

            Assert.Equal("/exenoui /qn /norestart", installer.Info.Arguments);
            Assert.False(installer.Info.UseShellExecute);
            Assert.False(installer.Info.CreateNoWindow);
            Assert.Equal(ProcessWindowStyle.Maximized, installer.Info.WindowStyle);
        }

        [Fact]
        public void OutlookIsStartedWithoutWaitingForIt()
        {
            string outlook = StandIn("OUTLOOK.EXE", "sleep 1; touch \"$0.done\"");

            // Invoke(false) must return at once: the script creates its ".done" file only after
            // one second.
            new OutlookManagerProcess(outlook).Invoke(false);

            Assert.False(File.Exists(outlook + ".done"));
        }

        [Fact]
        public void StopOutlookEndsTheRunningOutlook()
        {
            // StandIn is reused only for a fresh folder; the process named Outlook is a copy of
            // /bin/sleep.
            string outlook = Path.Combine(Path.GetDirectoryName(StandIn("x", "")), "Outlook");
            File.Copy("/bin/sleep", outlook);
            using (Process process = Process.Start(new ProcessStartInfo(outlook, "30") { UseShellExecute = false }))
            {
                // Gives the sleep process time to start before it is stopped.
                Thread.Sleep(200);
                new StopOutlookProcess().Run();

                // Left alone, sleep would run 30 seconds; exiting within 2 seconds shows that
                // StopOutlookProcess ended it.
                Assert.True(process.WaitForExit(2000));
            }
        }

        [Fact]
        public void ProgressStringsResolveForTheAddinsLocale()
        {
            var strings = new Sysato.Outlook.Infrastructure.ResourceManager();
            // The generated Resources class keeps its ResourceManager property non-public, so
            // reflection is needed to register it.
            strings.RegisterManager((System.Resources.ResourceManager)typeof(UpdateProcess).Assembly
                .GetType("Sysato.Outlook.Updater.Resources.Resources")
                .GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
            strings.ChangeLocale("de-DE");

            // Updater_Downloaded must hold placeholders {0}, {1} and {2}; each formatted value has
            // to appear in the result.
            string progress = string.Format(strings["Updater_Downloaded"], "1 KB", "2 KB", 50);
            Assert.True(progress.Contains("1 KB") && progress.Contains("2 KB") && progress.Contains("50"), progress);
            Assert.All(new[] { "Updater_KB", "Updater_MB", "Updater_Updating", "Updater_StartingOutlook" }, key => Assert.NotNull(strings[key]));
        }
    }
}
