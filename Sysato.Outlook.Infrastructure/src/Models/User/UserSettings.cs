using System.Collections.Generic;
using System.Linq;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace Sysato.Outlook.Infrastructure.Models.User
{
    /// <summary>
    /// Meeting choices saved per user or per appointment (as XML), with the audio details they
    /// were made for, so a later change of those details can be told.
    /// </summary>
    public class UserSettings
    {
        public UserSettings()
        {
        }

        public UserSettings(bool isRemember, bool includeAudioDetails, ISysaToUser user, MeetingMode mode,
            IEnumerable<string> selectedCountryCodes = null)
        {
            IsRemember = isRemember;
            IncludeAudioDetails = includeAudioDetails;
            Mode = mode;
            SelectedCountryCodes = selectedCountryCodes == null ? null : selectedCountryCodes.ToArray();
            UserEmail = user.SiteInformation.UserEmail;
            PersonalUrl = user.AccountInformation.PersonalLink;
            IsOwnConfLine = user.AudioInformation.IsUseOwnAudio;
            OwnConfLine = user.AudioInformation.OwnConfLine;
            AccessCode = user.AudioInformation.ConferenceId;
        }

        public bool IsRemember { get; set; }
        public bool IncludeAudioDetails { get; set; }
        public MeetingMode Mode { get; set; }
        public string[] SelectedCountryCodes { get; set; }
        public string UserEmail { get; set; }
        public string PersonalUrl { get; set; }
        public bool IsOwnConfLine { get; set; }
        public string OwnConfLine { get; set; }
        public string AccessCode { get; set; }

        /// <summary>
        /// Older settings flagged the chosen numbers here instead of keeping SelectedCountryCodes.
        /// </summary>
        public InternationalNumber[] PhoneNumbers { get; set; }
    }
}
