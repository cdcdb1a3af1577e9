using Sysato.Outlook.Infrastructure.Interfaces;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.Events
{
    /// <summary>
    /// Published with the user whenever the sign-in state changes.
    /// </summary>
    public class UserStateChangedEvent : PubSubEvent<ISysaToUser>
    {
    }
}
