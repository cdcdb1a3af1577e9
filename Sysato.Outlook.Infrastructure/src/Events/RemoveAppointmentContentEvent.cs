using Sysato.Outlook.Infrastructure.Models;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.Events
{
    /// <summary>
    /// Published by the settings window's Remove.
    /// </summary>
    public class RemoveAppointmentContentEvent : PubSubEvent<Meeting>
    {
    }
}
