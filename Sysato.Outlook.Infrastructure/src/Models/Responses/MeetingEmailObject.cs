namespace Sysato.Outlook.Infrastructure.Models.Responses
{
    /// <summary>
    /// The invitation: its HTML and the location text.
    /// </summary>
    public class MeetingEmailObject
    {
        public string HtmlView { get; set; }
        public string Location { get; set; }
    }
}
