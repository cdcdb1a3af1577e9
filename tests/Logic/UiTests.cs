/*
 * Tests the UI logic. ISiteManager pages open the expected address through the process fake, and
 * failures while opening are logged rather than thrown. UiStatusChecker turns appointment flags
 * into ribbon button state, and starting a meeting with a download ticket opens the download
 * dialog. Pages feeds the page theory rows of an action, a session id and the expected address,
 * where a null address means nothing is started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sysato.Logic.UI;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Xunit;

namespace Sysato.Tests.Logic
{
    public class UiTests
    {
        private const string Site = LogicSetup.Site;

        private readonly LogicSetup setup = new LogicSetup();

        public static IEnumerable<object[]> Pages()
        {
            // With a session id ShowSite appends the one-time ticket URL-encoded, so "t+1" becomes
            // "t%2B1"; without one the bare site opens.
            yield return Page(s => s.ShowSite(true), "s1", Site + "?oneTimeLoginTicket=t%2B1");
            yield return Page(s => s.ShowSite(true), null, Site);
            // The settings page gets the ticket even with no session id, with the "#audio" anchor
            // after the query. Wait blocks because the call is async.
            yield return Page(s => s.ShowSettingsPage(true).Wait(), null, Site + "settings?oneTimeLoginTicket=t%2B1#audio");
            yield return Page(s => s.ShowSiteBuy(), null, Site + "buy");
            yield return Page(s => s.ShowExternalUri(""), null, null);
        }

        [Theory]
        [MemberData(nameof(Pages))]
        public void SitePageOpensInTheBrowser(Action<ISiteManager> show, string sessionId, string url)
        {
            // With scripts the SessionId property getter, and On the ticket request used by the
            // pages that add a ticket.
            setup.Service.With("SessionId", sessionId).On("GetOneTimeLoginTicketAsync", a => "t+1");

            show(setup.Get<ISiteManager>());

            Assert.Equal(url == null ? new object[0] : new object[] { url }, setup.Process.Args("Start").Select(a => a[0]));
        }

        [Fact]
        public async Task PageThatCannotOpenIsLoggedNotThrown()
        {
            setup.Process.On("Start", a => { throw new InvalidOperationException("no browser"); });
            setup.Service.On("GetOneTimeLoginTicketAsync", a => { throw new InvalidOperationException("no ticket"); });
            var siteManager = setup.Get<ISiteManager>();

            siteManager.ShowSiteHelp();
            await siteManager.ShowSettingsPage(false);

            // The two failing calls add two log entries, and neither throws.
            Assert.Equal(2, setup.Logger.Args("Log").Length);
        }

        [Theory]
        [InlineData(true, true, true, true, true, "visible add pressed start")]
        [InlineData(true, true, true, true, false, "visible add pressed")]
        [InlineData(true, false, true, true, true, "visible pressed")]
        [InlineData(true, true, false, false, false, "visible add")]
        [InlineData(false, false, false, false, false, "")]
        public void RibbonStateFollowsTheAppointment(bool sameMail, bool sameUser, bool isMeeting, bool sent, bool startWindow, string expected)
        {
            var checker = new UiStatusChecker();
            checker.CheckButtonState(LogicSetup.Appointment().With("IsSameMailAddress", sameMail).With("IsSameUserCreatedAppointment", sameUser)
                .With("IsSysaToMeeting", isMeeting).With("IsSentSysaToMeeting", sent).With("IsEnableToStartMeeting", startWindow).Object);

            // The four flags are read in the order of the names below, and the names whose flag is
            // true are joined: all true gives "visible add pressed start". The third row shows
            // another user's meeting keeping add and start off even when starting is allowed.
            var state = new[] { checker.IsSysatoVisible, checker.AddButtonStatus.IsEnabled, checker.AddButtonStatus.IsPressed, checker.StartMeetingButtonStatus.IsEnabled };
            Assert.Equal(expected, string.Join(" ", new[] { "visible", "add", "pressed", "start" }.Where((n, i) => state[i])));
        }

        [Fact]
        public void StartMeetingWithoutInstalledClientOpensTheDownload()
        {
            setup.Service.With("SessionId", "s1").On("StartMeetingAsync", a => new StartMeetingResult { OneTimeLoginTicket = "o", DownloadTicket = "d", ViewerCode = "v" });

            setup.Get<ISysatoMeeting>().StartMeeting(LogicSetup.Sent(LogicSetup.Appointment()).Object);

            // The download address carries the one-time ticket, download ticket and viewer code
            // from the result, and the dialog also gets the session id.
            Assert.Equal(new object[] { Site + "Download.aspx?oneTimeLoginTicket=o&ticket=d&code=v&webdownload=true", "s1" }, setup.Dialog.Args("DownloadDialog").Single());
        }

        /// <summary>
        /// Packs one data row in the parameter order of SitePageOpensInTheBrowser.
        /// </summary>
        private static object[] Page(Action<ISiteManager> show, string sessionId, string url)
        {
            return new object[] { show, sessionId, url };
        }
    }
}
