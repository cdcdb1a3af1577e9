/*
 * Runs validation rules on IAppointmentData: all of them, one named ValidatorRule, or several
 * passed as params. Each call yields a single MeetingValidatorMessage.
 */
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Interfaces.Validation
{
    public interface IAppointmentValidator
    {
        MeetingValidatorMessage ValidateAll(IAppointmentData appointmentItem);
        MeetingValidatorMessage ValidateOne(IAppointmentData appointmentItem, ValidatorRule rule);
        MeetingValidatorMessage ValidateMore(IAppointmentData appointmentItem, params ValidatorRule[] rules);
    }
}
