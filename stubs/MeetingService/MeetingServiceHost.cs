// Stand-in of the meeting service (a server that can't be had here): the HTTP listener on
// 127.0.0.1, the accounts it starts with, and the plain pages that the add-in opens (sign-in,
// Download.aspx, OutlookPluginDownload.aspx and any other site page).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Models.FeatureTracking;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace MeetingService
{
    /// <summary>
    /// Runs in-process (Start/Stop) or from Program. Every account answers as Free with status Ok
    /// until a test calls SetAccount.
    /// </summary>
    public partial class MeetingServiceHost
    {
        public const string DefaultMinimumVersion = "1.0.0.0";
        public const string Password = "password";
        public const string InternationalEmail = "anna@sysato.test";
        public const string InternationalTicket = "anna-autologin-ticket";
        public const string OwnLineEmail = "olaf@sysato.test";
        public const string OwnLineTicket = "olaf-autologin-ticket";

        private readonly object sync = new object();
        private readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        private HttpListener listener;

        public MeetingServiceHost(string minimumVersion = DefaultMinimumVersion)
        {
            MinimumVersion = minimumVersion;
            Meetings = new Dictionary<int, StoredMeeting>();
            TrackedUsers = new List<TrackingUser>();
            TrackedEvents = new List<TrackingData>();
            Add(new Account { Email = InternationalEmail, AutoLoginTicket = InternationalTicket, TrackingId = "tracking-anna", PersonalUrl = "anna", ViewerCode = "111222333", AccessCode = "4455667" });
            Add(new Account { Email = OwnLineEmail, AutoLoginTicket = OwnLineTicket, TrackingId = "tracking-olaf", PersonalUrl = "olaf", ViewerCode = "444555666", AccessCode = "7788990", OwnDialInNumber = "+1 555 0199" });
        }

        /// <summary>
        /// The lowest add-in version that the version check answers as supported.
        /// </summary>
        public string MinimumVersion { get; set; }

        public string BaseUrl { get; private set; }

        public Dictionary<int, StoredMeeting> Meetings { get; private set; }

        public List<TrackingUser> TrackedUsers { get; private set; }

        public List<TrackingData> TrackedEvents { get; private set; }

        /// <summary>
        /// Listens on the port, or on a free one when it is 0; returns the port.
        /// </summary>
        public int Start(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }

            BaseUrl = "http://127.0.0.1:" + port + "/";
            listener = new HttpListener();
            listener.Prefixes.Add(BaseUrl);
            listener.Start();
            listener.BeginGetContext(OnContext, listener);
            return port;
        }

        public void Stop()
        {
            listener.Close();
        }

        /// <summary>
        /// For tests only: gives the account another subscription, and optionally a page that
        /// authentication asks the add-in to show after sign-in.
        /// </summary>
        public void SetAccount(string email, SubscriptionType type, SubsubscriptionStatus status,
            FreeSubscriptionReason? reason = null, string afterAuthUrl = null)
        {
            lock (sync)
            {
                var account = accounts[email];
                account.SubscriptionType = type;
                account.SubscriptionStatus = status;
                account.FreeSubscriptionReason = reason;
                account.AfterAuthUrl = afterAuthUrl;
            }
        }

        private void Add(Account account)
        {
            accounts.Add(account.Email, account);
        }

        private void OnContext(IAsyncResult asyncResult)
        {
            var current = (HttpListener)asyncResult.AsyncState;
            HttpListenerContext context;
            try
            {
                context = current.EndGetContext(asyncResult);
                current.BeginGetContext(OnContext, current);
            }
            catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
            {
                return;
            }

            var response = context.Response;
            try
            {
                try
                {
                    Serve(context.Request, response);
                }
                catch (Exception e) when (!(e is HttpListenerException || e is IOException))
                {
                    Write(response, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                }

                response.Close();
            }
            catch (Exception e) when (e is HttpListenerException || e is IOException || e is InvalidOperationException || e is ObjectDisposedException)
            {
                // The client went away; there is no one left to answer.
            }
        }

        private void Serve(HttpListenerRequest request, HttpListenerResponse response)
        {
            string body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            var path = request.Url.AbsolutePath.TrimStart('/');
            lock (sync)
            {
                if (path.StartsWith("api/", StringComparison.OrdinalIgnoreCase))
                {
                    int status;
                    var answer = Api(request, path.Substring(4).ToLowerInvariant(), body, out status);
                    Write(response, status, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer)));
                }
                else
                {
                    ServePage(request, response, path, body);
                }
            }
        }

        private void ServePage(HttpListenerRequest request, HttpListenerResponse response, string path, string body)
        {
            var query = request.QueryString;
            switch (path.ToLowerInvariant())
            {
                case "login.aspx":
                    ServeLogin(request, response, body);
                    return;
                case "download.aspx":
                    // The meeting client, for the tickets that starting a meeting gave.
                    var ticket = query["oneTimeLoginTicket"];
                    if (query["ticket"] == null || !downloadTickets.Contains(query["ticket"]) || ticket == null || !oneTimeTickets.Remove(ticket))
                    {
                        WritePage(response, 403, "Download", "The download tickets are not valid.");
                        return;
                    }

                    WriteFile(response, "meeting-client.exe", "Stand-in of the meeting client.");
                    return;
                case "outlookplugindownload.aspx":
                    WriteFile(response, "outlook-addin-setup.exe", "Stand-in of the add-in's installer.");
                    return;
                default:
                    // Any other site page (home, settings, help, logout, buy, pricing); the site
                    // manager signs the user in on it with a one-time login ticket.
                    var signedIn = query["oneTimeLoginTicket"] != null && oneTimeTickets.Remove(query["oneTimeLoginTicket"]);
                    WritePage(response, 200, "Site " + path, signedIn ? "Signed in with a one-time login ticket." : "A page of the meeting service's site.");
                    return;
            }
        }

        /// <summary>
        /// The sign-in page. A right email and password lead to LoggedIn.aspx, whose first query
        /// value is the new session id, followed by what the add-in's login window reads.
        /// </summary>
        private void ServeLogin(HttpListenerRequest request, HttpListenerResponse response, string body)
        {
            var message = string.Empty;
            if (request.HttpMethod == "POST")
            {
                var form = System.Web.HttpUtility.ParseQueryString(body);
                Account account;
                if (form["email"] != null && accounts.TryGetValue(form["email"], out account) && form["password"] == Password)
                {
                    response.Redirect(string.Format("{0}LoggedIn.aspx?sessionid={1}&autologinticket={2}&email={3}&userhash={4}&trackingid={5}&keepaliveminutes={6}",
                        BaseUrl, NewSession(account).Id, Uri.EscapeDataString(account.AutoLoginTicket), Uri.EscapeDataString(account.Email),
                        account.Email.GetHashCode().ToString("x8"), account.TrackingId, KeepAliveMinutes));
                    return;
                }

                message = "<p>Wrong email or password.</p>";
            }

            WritePage(response, 200, "Sign in", message + "<form method=\"post\" action=\"Login.aspx\">"
                + "<input id=\"email\" name=\"email\"/><input id=\"password\" name=\"password\" type=\"password\"/>"
                + "<input type=\"submit\" value=\"Sign in\"/></form>");
        }

        private static void WritePage(HttpListenerResponse response, int status, string title, string content)
        {
            Write(response, status, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(
                "<html><head><title>" + WebUtility.HtmlEncode(title) + "</title></head><body>" + content + "</body></html>"));
        }

        private static void WriteFile(HttpListenerResponse response, string fileName, string content)
        {
            response.AddHeader("Content-Disposition", "attachment; filename=" + fileName);
            Write(response, 200, "application/octet-stream", Encoding.ASCII.GetBytes(content));
        }

        private static void Write(HttpListenerResponse response, int status, string contentType, byte[] content)
        {
            response.StatusCode = status;
            response.ContentType = contentType;
            response.ContentLength64 = content.Length;
            response.OutputStream.Write(content, 0, content.Length);
        }
    }
}
