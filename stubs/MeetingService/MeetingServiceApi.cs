// Stand-in of the meeting service (a server that can't be had here): the JSON API under /api/
// and the work it does in memory: sessions, profile and product, tickets, viewer codes,
// meetings, invitations, keep-alive, the version check and the tracking events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.FeatureTracking;
using Sysato.Outlook.Infrastructure.Models.Requests;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace MeetingService
{
    public class Account
    {
        public string Email { get; set; }
        public string AutoLoginTicket { get; set; }
        public string TrackingId { get; set; }
        public string PersonalUrl { get; set; }
        public string ViewerCode { get; set; }
        public string AccessCode { get; set; }
        /// <summary>
        /// Set for an account with its own conference line; the others get the service's
        /// international numbers.
        /// </summary>
        public string OwnDialInNumber { get; set; }
        public SubscriptionType SubscriptionType { get; set; }
        public SubsubscriptionStatus SubscriptionStatus { get; set; }
        public FreeSubscriptionReason? FreeSubscriptionReason { get; set; }
        public string AfterAuthUrl { get; set; }
    }

    public class StoredMeeting
    {
        public int Id { get; set; }
        public Account Owner { get; set; }
        public MeetingData Data { get; set; }
        public bool Cancelled { get; set; }
        public List<DateTime> CancelledOccurrences { get; set; }
        public Dictionary<DateTime, MeetingData> ChangedOccurrences { get; set; }
        public int Starts { get; set; }
    }

    public partial class MeetingServiceHost
    {
        public const long BadRequestExitPoint = 101101101400L;
        public const long UnknownSessionExitPoint = 101101101401L;
        public const long UnknownMeetingExitPoint = 101101101402L;
        public const long UnknownTicketExitPoint = 101101101403L;
        public const long ExpiredMeetingExitPoint = 101101101404L;
        /// <summary>
        /// What the invitation call answers in place of the HTML when the session is dead.
        /// </summary>
        public const string AuthorizationError = "authorization error";
        private const int SessionMinutes = 20;
        private const int KeepAliveMinutes = 5;

        private static readonly Regex MeetingRoute = new Regex(@"^meetings/(\d+)(/start|/occurrences/cancel)?$");
        private readonly Dictionary<string, Session> sessions = new Dictionary<string, Session>();
        private readonly HashSet<string> oneTimeTickets = new HashSet<string>();
        private readonly HashSet<string> downloadTickets = new HashSet<string>();
        private readonly Random random = new Random();
        private int nextMeetingId = 1000;

        private object Api(HttpListenerRequest request, string route, string body, out int status)
        {
            status = 200;
            try
            {
                return Route(request, route, body, ref status);
            }
            catch (Exception e) when (e is JsonException || e is ArgumentException || e is FormatException)
            {
                return Fail(400, BadRequestExitPoint, "The request can't be read: " + e.Message, out status);
            }
        }

        private object Route(HttpListenerRequest request, string route, string body, ref int status)
        {
            if (route == "versioncheck")
            {
                var supported = Version.Parse(JsonConvert.DeserializeObject<VersionCheckRequest>(body).Version) >= Version.Parse(MinimumVersion);
                return new OperationResult { IsSuccess = supported, Message = supported ? null : "The version is no longer supported." };
            }

            if (route == "tracking")
            {
                var batch = JObject.Parse(body);
                TrackedUsers.AddRange(batch["Users"].ToObject<TrackingUser[]>());
                TrackedEvents.AddRange(batch["Events"].ToObject<TrackingData[]>());
                return new OperationResult { IsSuccess = true };
            }

            var session = FindSession(request.Headers["Authorization"]);
            if (route == "authenticate")
            {
                return Authenticate(JObject.Parse(body).Value<string>("Ticket"), session, out status);
            }

            if (route == "meetings/invitation" && session == null)
            {
                return Data(new ResponseData { MeetingEmail = new MeetingEmailObject { HtmlView = AuthorizationError } });
            }

            if (session == null)
            {
                return Fail(401, UnknownSessionExitPoint, "The session is unknown or has ended.", out status);
            }

            var account = session.Account;
            switch (request.HttpMethod + " " + route)
            {
                case "POST keepalive":
                    return new OperationResult { IsSuccess = true };
                case "GET profile":
                    return Data(new ResponseData
                    {
                        PersonalUrl = new PersonalUrlInfo { Url = account.PersonalUrl, ViewerCode = account.ViewerCode },
                        Conference = new ConferenceInfo
                        {
                            UseCustom = account.OwnDialInNumber != null,
                            DialInNumber = account.OwnDialInNumber,
                            AccessCode = account.OwnDialInNumber == null ? null : account.AccessCode
                        }
                    });
                case "GET product":
                    return Data(new ResponseData { Conference = new ConferenceInfo { AccessCode = account.AccessCode, InternationalNumbers = Numbers() } });
                case "POST onetimeloginticket":
                    return new OneTimeLoginTicketObject { IsSuccess = true, Ticket = NewTicket(oneTimeTickets) };
                case "POST viewercode":
                    return new ViewerCodeResponseOperation { IsSuccess = true, ViewerCode = random.Next(100000000, 1000000000).ToString() };
                case "POST meetings":
                    var created = new StoredMeeting
                    {
                        Id = nextMeetingId++,
                        Owner = account,
                        Data = Read(body),
                        CancelledOccurrences = new List<DateTime>(),
                        ChangedOccurrences = new Dictionary<DateTime, MeetingData>()
                    };
                    Meetings.Add(created.Id, created);
                    return Data(new ResponseData { MeetingId = created.Id });
                case "POST meetings/invitation":
                    return Invitation(account, Read(body), !"false".Equals(request.QueryString["getHtml"], StringComparison.OrdinalIgnoreCase), out status);
            }

            var match = MeetingRoute.Match(route);
            StoredMeeting meeting;
            if (!match.Success)
            {
                return Fail(404, BadRequestExitPoint, "Unknown call.", out status);
            }

            if (!Meetings.TryGetValue(int.Parse(match.Groups[1].Value), out meeting) || meeting.Cancelled || meeting.Owner != account)
            {
                return Fail(404, UnknownMeetingExitPoint, "The meeting is unknown.", out status);
            }

            // The call was understood, so the expired meeting is an answer of its own, not an HTTP error.
            if (IsExpired(meeting.Data))
            {
                return Fail(200, ExpiredMeetingExitPoint, "The meeting has expired.", out status);
            }

            switch (request.HttpMethod + match.Groups[2].Value)
            {
                case "PUT":
                    var data = Read(body);
                    if (data.ExceptionOriginalDate.HasValue)
                    {
                        meeting.ChangedOccurrences[data.ExceptionOriginalDate.Value] = data;
                    }
                    else
                    {
                        meeting.Data = data;
                    }

                    return Data(new ResponseData { MeetingId = meeting.Id });
                case "DELETE":
                    meeting.Cancelled = true;
                    return Data(new ResponseData { MeetingId = meeting.Id });
                case "POST/occurrences/cancel":
                    var occurrence = JObject.Parse(body);
                    meeting.CancelledOccurrences.Add(occurrence.Value<DateTime>("OriginalDate"));
                    if (meeting.Data.RecurrenceData != null)
                    {
                        meeting.Data.RecurrenceData.RecurrenceEndUtc = occurrence.Value<DateTime?>("RecurrenceEndUtc");
                    }

                    return Data(new ResponseData { MeetingId = meeting.Id });
                case "POST/start":
                    return Start(meeting, JObject.Parse(body));
            }

            return Fail(404, BadRequestExitPoint, "Unknown call.", out status);
        }

        private object Authenticate(string ticket, Session session, out int status)
        {
            status = 200;
            var account = accounts.Values.FirstOrDefault(a => a.AutoLoginTicket == ticket);
            if (ticket == null || account == null)
            {
                return Fail(403, UnknownTicketExitPoint, "The sign-in ticket is not valid.", out status);
            }

            // A session that the sign-in page opened for this account goes on; otherwise a new one.
            var bearer = session != null && session.Account == account ? session : NewSession(account);
            return new AuthenticationResponse
            {
                IsSuccess = true,
                AuthorizationBearer = bearer.Id,
                TrackingId = account.TrackingId,
                HasSeatAssigned = account.SubscriptionStatus != SubsubscriptionStatus.NoAvailableSeat,
                SubscriptionStatusInfo = (int)account.SubscriptionStatus,
                SubscriptionType = (int)account.SubscriptionType,
                FreeSubscriptionReason = (int?)account.FreeSubscriptionReason,
                ClientMessage = account.AfterAuthUrl == null ? null : new ClientMessage { ParameterName = "afterauthurl", Url = account.AfterAuthUrl }
            };
        }

        /// <summary>
        /// The invitation made from the meeting's data: the join link (the personal link, or the
        /// one-time viewer code), and unless audio is excluded, the own line or the numbers of the
        /// chosen regions with the access code. The location is the join link.
        /// </summary>
        private object Invitation(Account account, MeetingData meeting, bool getHtml, out int status)
        {
            status = 200;
            var isPersonal = bool.TrueString.Equals(meeting.IsPersonalUrlBased, StringComparison.OrdinalIgnoreCase);
            if (!isPersonal && string.IsNullOrEmpty(meeting.TemporaryViewerCode))
            {
                return Fail(400, BadRequestExitPoint, "A meeting without the personal link needs a viewer code.", out status);
            }

            var link = BaseUrl + (isPersonal ? account.PersonalUrl : meeting.TemporaryViewerCode);
            var html = new StringBuilder("<html><body>");
            if (meeting.Name != null)
            {
                html.AppendFormat("<p><b>{0}</b></p>", WebUtility.HtmlEncode(meeting.Name));
            }

            html.AppendFormat("<p>Join the meeting: <a href=\"{0}\">{0}</a></p>", link);
            if (!isPersonal)
            {
                html.AppendFormat("<p>Viewer code: {0}</p>", meeting.TemporaryViewerCode);
            }

            if (!meeting.ExcludeAudio)
            {
                if (account.OwnDialInNumber != null)
                {
                    html.AppendFormat("<p>Call {0}, access code {1}</p>", account.OwnDialInNumber, account.AccessCode);
                }
                else
                {
                    html.AppendFormat("<p>Access code {0}</p><ul>", account.AccessCode);
                    foreach (var number in Numbers().Where(n => meeting.ConferenceRegions == null || meeting.ConferenceRegions.Contains(n.CountryCode)))
                    {
                        html.AppendFormat("<li>{0}: {1}</li>", number.CountryCode, number.Number);
                    }

                    html.Append("</ul>");
                }
            }

            html.Append("</body></html>");
            return Data(new ResponseData { MeetingEmail = new MeetingEmailObject { HtmlView = getHtml ? html.ToString() : null, Location = link } });
        }

        private StartMeetingResult Start(StoredMeeting meeting, JObject request)
        {
            var isPersonal = bool.TrueString.Equals(request.Value<string>("IsPurlBased"), StringComparison.OrdinalIgnoreCase);
            var code = isPersonal ? meeting.Owner.ViewerCode : request.Value<string>("ViewerCode") ?? meeting.Data.TemporaryViewerCode;
            meeting.Starts++;
            return new StartMeetingResult
            {
                IsSuccess = true,
                StickyUrl = BaseUrl + (isPersonal ? meeting.Owner.PersonalUrl : code),
                ViewerCode = code,
                OneTimeLoginTicket = NewTicket(oneTimeTickets),
                DownloadTicket = NewTicket(downloadTickets),
                SysaToSiteUrl = BaseUrl
            };
        }

        /// <summary>
        /// A series ends with its recurrence end (none: never); a single meeting with its end.
        /// </summary>
        private static bool IsExpired(MeetingData meeting)
        {
            var end = meeting.RecurrenceState != RecurrenceState.NotRecurring && meeting.RecurrenceData != null
                ? meeting.RecurrenceData.RecurrenceEndUtc
                : meeting.End;
            return end.HasValue && end.Value.ToUniversalTime() < DateTime.UtcNow;
        }

        private Session FindSession(string authorization)
        {
            Session session;
            var id = authorization == null ? null : authorization.Replace("Bearer ", string.Empty);
            if (id == null || !sessions.TryGetValue(id, out session))
            {
                return null;
            }

            if (session.LastSeen.AddMinutes(SessionMinutes) < DateTime.UtcNow)
            {
                sessions.Remove(id);
                return null;
            }

            session.LastSeen = DateTime.UtcNow;
            return session;
        }

        private Session NewSession(Account account)
        {
            var session = new Session { Id = Guid.NewGuid().ToString("N"), Account = account, LastSeen = DateTime.UtcNow };
            sessions.Add(session.Id, session);
            return session;
        }

        private static string NewTicket(HashSet<string> tickets)
        {
            var ticket = Guid.NewGuid().ToString("N");
            tickets.Add(ticket);
            return ticket;
        }

        private static InternationalNumber[] Numbers()
        {
            return new[]
            {
                new InternationalNumber { CountryCode = "US", Number = "+1 555 0100", Priority = true },
                new InternationalNumber { CountryCode = "GB", Number = "+44 20 7946 0000" },
                new InternationalNumber { CountryCode = "DE", Number = "+49 30 9018 2000" }
            };
        }

        private static MeetingData Read(string body)
        {
            var meeting = JsonConvert.DeserializeObject<MeetingData>(body);
            if (meeting == null)
            {
                throw new ArgumentException("no meeting data");
            }

            return meeting;
        }

        private static ResponseOperation Data(ResponseData data)
        {
            return new ResponseOperation { IsSuccess = true, Data = data };
        }

        private static OperationResult Fail(int httpStatus, long exitPointId, string message, out int status)
        {
            status = httpStatus;
            return new OperationResult { IsSuccess = false, Message = message, ExitPointId = exitPointId };
        }

        private class Session
        {
            public string Id { get; set; }
            public Account Account { get; set; }
            public DateTime LastSeen { get; set; }
        }
    }
}
