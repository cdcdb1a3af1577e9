using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Models
{
    /// <summary>
    /// A validation result; a new message is Successful.
    /// </summary>
    public class MeetingValidatorMessage
    {
        public MeetingValidatorStatus Status { get; set; }
        public ValidatorRule ValidatorRule { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
    }
}
