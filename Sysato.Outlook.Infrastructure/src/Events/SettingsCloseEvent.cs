using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.Events
{
    /// <summary>
    /// Closes the meeting settings window.
    /// </summary>
    public class SettingsCloseEvent : PubSubEvent<bool>
    {
    }
}
