using Sysato.Outlook.Infrastructure.Models;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.Events
{
    /// <summary>
    /// Published by the settings window's Continue with the chosen meeting settings.
    /// </summary>
    public class UpdateAppointmentContentEvent : PubSubEvent<Meeting>
    {
    }
}
