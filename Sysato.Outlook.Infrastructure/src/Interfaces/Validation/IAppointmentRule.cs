/*
 * A single validation rule with a settable Order, which validates IAppointmentData into a
 * MeetingValidatorMessage.
 */
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Outlook.Infrastructure.Interfaces.Validation
{
    public interface IAppointmentRule
    
    {
        int Order { get; set; }
        MeetingValidatorMessage Validate(IAppointmentData appointmentItem);
    }
}
