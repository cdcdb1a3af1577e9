using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.Events
{
    /// <summary>
    /// Asks to convert the current appointment; the payload is not used.
    /// </summary>
    public class ConvertToSysaToEvent : PubSubEvent<object>
    {
    }
}
