using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.Events
{
    /// <summary>
    /// Closes the download window.
    /// </summary>
    public class DownloadCloseEvent : PubSubEvent<bool>
    {
    }
}
