/*
 * Checks startup: the module's name, the auto-login from the stored ticket, and the tracked user
 * sent at quit, plus a config whose file is missing falling back to the built-in settings.
 */
using System.IO;
using System.Linq;
using MeetingService;
using Sysato.Dependencies;
using Sysato.Settings;
using Xunit;

namespace Sysato.Tests.Addin
{
    public class StartupTests
    {
        private const string LogInOut1 = "adxRibbonButton_66382edb556b44789de48b8a37d69ec6";

        [Fact]
        public void StartsLogsInFromTheStoredTicketAndSendsTrackingAtQuit()
        {
            AddinRun.Run(run =>
            {
                Assert.Equal("Sysato for Outlook", run.Host.Module.AddinName);
                // The auto-login finishes after start, so the caption change is awaited.
                run.Until(() => run.Caption(LogInOut1) == "Log out", "the auto-login");
                Assert.Equal(MeetingServiceHost.InternationalEmail, run.Caption("adxRibbonButton_0171edc35e2545a39366ca291a85be0c"));

                // The user is identified for tracking on a background thread after the sign-in.
                System.Threading.Thread.Sleep(300);
                run.Host.Quit();

                Assert.Contains(run.Service.TrackedUsers, u => u.UserId == "tracking-anna");
            });
        }

        [Fact]
        public void ConfigWhoseFileIsMissingTakesTheBuiltInSettings()
        {
            // A random name under the temp path that is never created, so the config finds no
            // file.
            var missing = new JmFileSystem(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

            var config = new SysaToConfig(missing, new JmAppSettings());

            // Compared with a fresh JmAppSettings, so the test follows whatever the built-in value
            // is.
            Assert.Equal(new JmAppSettings().BaseSysaToUrl, config.BaseSysaToUrl);
        }
    }
}
