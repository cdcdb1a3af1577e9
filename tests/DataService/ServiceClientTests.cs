/*
 * Runs the service client classes against a MeetingServiceHost started on a free loopback port for
 * each test and stopped in Dispose. A shared Config points the proxy at the host; some tests
 * change its BaseSysaToUrl mid-test so later calls fail or can't be read, then point it back. Most
 * tests authenticate with a ticket first, then call service methods and check both the answers and
 * what the host recorded. Failures are checked through DataServiceException's exit point id or
 * SysaToResponseException's error type.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MeetingService;
using Sysato.DataService;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.FeatureTracking;
using Sysato.Outlook.Infrastructure.Models.Requests;
using Xunit;

namespace Sysato.Tests.DataService
{
    /// <summary>
    /// The project's own client (proxy, SysatoService, UpdaterService, FeatureTrackingService)
    /// against the meeting-service stand-in on a free loopback port.
    /// </summary>
    public class ServiceClientTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own host, config and
        /// service.
        /// </summary>
        private readonly MeetingServiceHost host = new MeetingServiceHost();
        private readonly Config config = new Config();
        /// <summary>
        /// The proxy is given the same Config object, so setting config.BaseSysaToUrl later changes
        /// where its next calls go.
        /// </summary>
        private readonly SysatoService service;

        public ServiceClientTests()
        {
            host.Start();
            config.BaseSysaToUrl = host.BaseUrl;
            service = new SysatoService(new SysaToServiceProxy(config));
        }

        public void Dispose()
        {
            host.Stop();
        }

        [Fact]
        public async Task AuthenticationKeepsTheSessionUntilLogout()
        {
            var response = await service.AuthenticateAsync(MeetingServiceHost.InternationalTicket);
            // The session id the service keeps is the authorization bearer from the answer.
            Assert.Equal(response.AuthorizationBearer, service.SessionId);
            // This account's subscription type and status are both zero.
            Assert.Equal(new[] { 0, 0 }, new[] { response.SubscriptionType, response.SubscriptionStatusInfo });
            Assert.True((await service.KeepAliveAsync()).IsSuccess);

            // Logout clears the session; afterwards KeepAlive fails with the unknown-session exit
            // point, while GetMeetingHtmlAsync does not throw and returns "authorization error" as
            // its HTML.
            service.Logout();
            Assert.Null(service.SessionId);
            await AssertExitPoint(MeetingServiceHost.UnknownSessionExitPoint, service.KeepAliveAsync);
            Assert.Equal("authorization error", (await service.GetMeetingHtmlAsync(Meeting(1))).HtmlView);
            await AssertExitPoint(MeetingServiceHost.UnknownTicketExitPoint, () => service.AuthenticateAsync("no-such-ticket"));
        }

        [Fact]
        public async Task SignInPageSessionGoesOnThroughAuthentication()
        {
            // A wrong password gives no redirect and so no Location.
            var location = PostLogin("wrong");
            Assert.Null(location);
            location = PostLogin(MeetingServiceHost.Password);
            Assert.Contains("loggedin.aspx", location.ToLowerInvariant());
            // Takes the values of the redirect's query by position, relying on the order session
            // id, ticket, email.
            var query = location.Split('?')[1].Split('&').Select(p => Uri.UnescapeDataString(p.Split('=')[1])).ToArray();

            // Passing the page's session id with the ticket makes the service keep that session
            // rather than a new one.
            await service.AuthenticateAsync(query[1], query[0]);
            Assert.Equal(query[0], service.SessionId);
            Assert.Equal(MeetingServiceHost.InternationalEmail, query[2]);
        }

        [Theory]
        [InlineData(MeetingServiceHost.InternationalTicket, false)]
        [InlineData(MeetingServiceHost.OwnLineTicket, true)]
        public async Task ProfileAndProductFollowTheAccountsAudio(string ticket, bool ownLine)
        {
            await service.AuthenticateAsync(ticket);
            var data = (await service.LoadProfileAndProductAsync()).Data;
            // Every account has a personal URL; an own-line account gets its own dial-in number
            // and no international numbers, the other account the reverse.
            Assert.NotNull(data.PersonalUrl.Url);
            Assert.Equal(ownLine, data.Conference.UseCustom);
            Assert.Equal(ownLine, data.Conference.DialInNumber != null);
            Assert.Equal(!ownLine, data.Conference.InternationalNumbers != null);
        }

        [Fact]
        public async Task TicketsAndViewerCodesAreFreshAndAnUnreadableAnswerIsReported()
        {
            await service.AuthenticateAsync(MeetingServiceHost.InternationalTicket);
            // Viewer codes are nine digits and differ from one call to the next.
            Assert.NotEmpty(await service.GetOneTimeLoginTicketAsync());
            var code = await service.GetViewerCodeAsync();
            Assert.Matches("^[0-9]{9}$", code);
            Assert.NotEqual(code, await service.GetViewerCodeAsync());

            // Under site/ the host's answer can't be read as a viewer code, which is reported as
            // UnableToParseResponse.
            config.BaseSysaToUrl = host.BaseUrl + "site/";
            var e = await Assert.ThrowsAsync<SysaToResponseException>(service.GetViewerCodeAsync);
            Assert.Equal(DataError.UnableToParseResponse, e.ErrorType);
        }

        [Fact]
        public async Task MeetingsAreCreatedUpdatedAndCancelled()
        {
            await service.AuthenticateAsync(MeetingServiceHost.InternationalTicket);
            var meeting = Meeting(1);
            // A master meeting with a recurrence end 30 days away, so an occurrence eight days out
            // lies inside the series.
            meeting.RecurrenceState = RecurrenceState.Master;
            meeting.RecurrenceData = new RecurrenceData { RecurrenceEndUtc = DateTime.UtcNow.AddDays(30) };
            var id = await service.CreateSysatoMeetingAsync(meeting);

            meeting.Name = "Changed";
            await service.UpdateSysatoMeetingAsync(id, meeting);
            var occurrence = DateTime.UtcNow.AddDays(8);
            // Cancels the occurrence at +8 days, passing +20 days as the second date; the host's
            // record is compared within a second's tolerance.
            await service.CancelSysatoMeetingOccurrenceAsync(id, occurrence, DateTime.UtcNow.AddDays(20));
            Assert.Equal("Changed", host.Meetings[id].Data.Name);
            Assert.Equal(occurrence, host.Meetings[id].CancelledOccurrences.Single(), TimeSpan.FromSeconds(1));

            await service.CancelSysatoMeetingAsync(id);
            Assert.True(host.Meetings[id].Cancelled);
            // Once cancelled, the meeting is unknown to updates.
            await AssertExitPoint(MeetingServiceHost.UnknownMeetingExitPoint, () => service.UpdateSysatoMeetingAsync(id, meeting));
        }

        [Fact]
        public async Task APastMeetingAnswersAsExpired()
        {
            await service.AuthenticateAsync(MeetingServiceHost.InternationalTicket);
            // Created one day in the past, so the update answers with an exit point.
            var id = await service.CreateSysatoMeetingAsync(Meeting(-1));
            // SysaToMeeting shows the expired-meeting dialog for this exit point.
            await AssertExitPoint(101101101404L, () => service.UpdateSysatoMeetingAsync(id, Meeting(-1)));
        }

        [Theory]
        [InlineData(MeetingServiceHost.InternationalTicket, false, false, "US: +1 555 0100")]
        [InlineData(MeetingServiceHost.InternationalTicket, false, true, "Viewer code")]
        [InlineData(MeetingServiceHost.OwnLineTicket, true, false, "Call +1 555 0199")]
        public async Task InvitationIsMadeFromTheMeetingsData(string ticket, bool personal, bool excludeAudio, string expected)
        {
            await service.AuthenticateAsync(ticket);
            var meeting = Meeting(1);
            // IsPersonalUrlBased is a string, "True" or "False"; a viewer code is fetched only for
            // a meeting that isn't personal-URL based.
            meeting.IsPersonalUrlBased = personal.ToString();
            meeting.TemporaryViewerCode = personal ? null : await service.GetViewerCodeAsync();
            meeting.ExcludeAudio = excludeAudio;
            // Only US is asked for, so GB numbers must not appear.
            meeting.ConferenceRegions = new[] { "US" };

            var invitation = await service.GetMeetingHtmlAsync(meeting);
            Assert.Contains(expected, invitation.HtmlView);
            // Audio is excluded exactly when neither an access code nor a Call line is in the
            // HTML.
            Assert.Equal(excludeAudio, !invitation.HtmlView.Contains("Access code") && !invitation.HtmlView.Contains("Call"));
            Assert.DoesNotContain("GB:", invitation.HtmlView);
            // The returned location also appears in the HTML.
            Assert.Contains(invitation.Location, invitation.HtmlView);
        }

        [Fact]
        public async Task StartedMeetingGivesTicketsThatDownloadTheClientOnce()
        {
            await service.AuthenticateAsync(MeetingServiceHost.InternationalTicket);
            var id = await service.CreateSysatoMeetingAsync(Meeting(1));
            // The sticky URL ends with the viewer code given.
            var result = await service.StartMeetingAsync(id, "False", "123456789");
            Assert.EndsWith("123456789", result.StickyUrl);

            // Builds the download link from the start result's two tickets and its viewer code.
            var url = string.Format("{0}Download.aspx?oneTimeLoginTicket={1}&ticket={2}&code={3}&webdownload=true",
                host.BaseUrl, result.OneTimeLoginTicket, result.DownloadTicket, result.ViewerCode);
            Assert.NotEmpty(new WebClient().DownloadData(url));
            // The same link fails the second time, so the tickets are single use.
            Assert.Throws<WebException>(() => new WebClient().DownloadData(url));
        }

        [Theory]
        [InlineData("1.0.0.0", "1.2.0.0", true)]
        [InlineData("2.0.0.0", "1.2.0.0", false)]
        public async Task VersionCheckComparesWithTheMinimumVersion(string minimum, string version, bool supported)
        {
            // Supported when the version is at least the minimum: 1.2 passes 1.0 but not 2.0.
            host.MinimumVersion = minimum;
            var updater = new UpdaterService(new SysaToServiceProxy(config));
            Assert.Equal(supported, await updater.VersionCheck(new VersionCheckRequest { Version = version }));
        }

        [Fact]
        public void TrackingKeepsWhatCouldNotBeSentForTheNextSend()
        {
            var tracking = new FeatureTrackingService(config);
            // Queues an event and a user identity before any send.
            tracking.Track(new TrackingData("tracking-anna", new TrackingEvent(Feature.UI_OUTLOOK_LOGIN)));
            tracking.Identify(new TrackingUser { UserId = "tracking-anna" });
            // With the address on loopback port 1, Send throws DataServiceException and both
            // entries stay queued.
            config.BaseSysaToUrl = "http://127.0.0.1:1/";
            Assert.Throws<DataServiceException>(() => tracking.Send());

            config.BaseSysaToUrl = host.BaseUrl;
            // The first send delivers what was kept; the second finds nothing new, as the Single
            // checks show no duplicates.
            tracking.Send();
            tracking.Send();
            Assert.Equal(Feature.UI_OUTLOOK_LOGIN, host.TrackedEvents.Single().Event.Feature);
            Assert.Equal("tracking-anna", host.TrackedUsers.Single().UserId);
        }

        /// <summary>
        /// A meeting starting the given number of days from now in UTC, lasting an hour,
        /// personal-URL based.
        /// </summary>
        private static MeetingData Meeting(int days)
        {
            return new MeetingData
            {
                Start = DateTime.UtcNow.AddDays(days),
                End = DateTime.UtcNow.AddDays(days).AddHours(1),
                IsPersonalUrlBased = bool.TrueString
            };
        }

        /// <summary>
        /// Awaits the call, expects DataServiceException and compares its ExitPointId.
        /// </summary>
        private static async Task AssertExitPoint(long exitPointId, Func<Task> call)
        {
            var e = await Assert.ThrowsAsync<DataServiceException>(call);
            Assert.Equal(exitPointId, e.ErrorResult.ExitPointId);
        }

        /// <summary>
        /// Posts the sign-in form without following redirects and returns the Location header, null
        /// when the page does not redirect.
        /// </summary>
        private string PostLogin(string password)
        {
            var request = (HttpWebRequest)WebRequest.Create(host.BaseUrl + "Login.aspx?locale=en-US&frame=f");
            request.Method = "POST";
            request.AllowAutoRedirect = false;
            request.ContentType = "application/x-www-form-urlencoded";
            // Disposing the writer closes the request stream, so the body is complete before
            // GetResponse.
            using (var writer = new System.IO.StreamWriter(request.GetRequestStream()))
            {
                writer.Write("email=" + Uri.EscapeDataString(MeetingServiceHost.InternationalEmail) + "&password=" + password);
            }

            using (var response = (HttpWebResponse)request.GetResponse())
            {
                return response.Headers["Location"];
            }
        }

        /// <summary>
        /// Plain settings holder; the tests set only BaseSysaToUrl, leaving the rest at their
        /// defaults.
        /// </summary>
        private class Config : ISysatoConfig
        {
            public string BaseSysaToUrl { get; set; }
            public string LoginAddress { get; set; }
            public string AccountSettingsAddress { get; set; }
            public string LogoutAddress { get; set; }
            public string HelpAddress { get; set; }
            public string SentryUrl { get; set; }
            public int FeatureTrackingSendingSeconds { get; set; }
            public int UpdateCacheTime { get; set; }
            public bool IsDebug { get; set; }
            public string PluginVersion { get; set; }
            public string Culture { get; set; }
            public bool DisableVersionCheck { get; set; }
        }
    }
}
