using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.Events
{
    /// <summary>
    /// Closes the login window; the payload is its dialog result.
    /// </summary>
    public class LoginCloseEvent : PubSubEvent<bool>
    {
    }
}
