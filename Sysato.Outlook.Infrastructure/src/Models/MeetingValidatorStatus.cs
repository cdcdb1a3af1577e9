/*
 * Validation outcome: success, success with warnings, or failure; Successful is the default value.
 */
using Sysato.Outlook.Infrastructure.Interfaces.Services;

namespace Sysato.Outlook.Infrastructure.Models
{
    public enum MeetingValidatorStatus
    {
        Successful,
        SuccessfulWithWarnings,
        Failed
    }
}
