using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.Events
{
    /// <summary>
    /// Published when the client message window closes, with the external URI to open (or null).
    /// </summary>
    public class ClientMessageCloseEvent : PubSubEvent<string>
    {
    }
}
