/*
 * Holds the session values as plain settable properties; HasSession is the one value derived from
 * them.
 */
namespace Sysato.Outlook.Infrastructure.Models.User
{
    /// <summary>
    /// The signed-in session, as the login page returns it.
    /// </summary>
    public class SiteInfo
    {
        public string SessionId { get; set; }
        public string AutoLoginTicket { get; set; }
        public string UserEmail { get; set; }
        public string UserHash { get; set; }
        public string TrackingId { get; set; }
        public int KeepAliveMinutes { get; set; }
        public string AfterAuthUrl { get; set; }

        public bool HasSession
        {
            // An empty SessionId counts as no session, just as null does.
            get { return !string.IsNullOrEmpty(SessionId); }
        }
    }
}
