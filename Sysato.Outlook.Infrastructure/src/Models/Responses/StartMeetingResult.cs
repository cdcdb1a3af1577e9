/*
 * Carries what the service returns when a meeting starts, on top of the OperationResult outcome:
 * links, viewer code and tickets.
 */
namespace Sysato.Outlook.Infrastructure.Models.Responses
{
    public class StartMeetingResult : OperationResult
    {
        public string StickyUrl { get; set; }
        public string ViewerCode { get; set; }
        public string OneTimeLoginTicket { get; set; }
        public string DownloadTicket { get; set; }
        public string SysaToSiteUrl { get; set; }
    }
}
