using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Models.User;

namespace Sysato.Interfaces
{
    /// <summary>
    /// Makes the settings store kept inside an appointment.
    /// </summary>
    public interface IAppointmentSettingsFactory
    {
        ISettings<UserSettings> Create(IOutlookAppointment appointment);
    }
}
