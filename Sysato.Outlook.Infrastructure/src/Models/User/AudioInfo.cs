using Sysato.Outlook.Infrastructure.Models.Responses;

namespace Sysato.Outlook.Infrastructure.Models.User
{
    /// <summary>
    /// The user's own conference line, or the service's dial-in numbers.
    /// </summary>
    public class AudioInfo
    {
        public bool IsUseOwnAudio { get; set; }
        public string OwnConfLine { get; set; }
        public string ConferenceId { get; set; }
        public InternationalNumber[] InternationalNumbers { get; set; }
    }
}
