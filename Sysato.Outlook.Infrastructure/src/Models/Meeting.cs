using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Sysato.Outlook.Infrastructure.Models.User;

namespace Sysato.Outlook.Infrastructure.Models
{
    /// <summary>
    /// What the meeting settings window edits: the user's current audio and link details, with
    /// the choices of the given settings applied, and the outdated flags that compare the two.
    /// </summary>
    public class Meeting
    {
        public Meeting(ISysaToUser user, UserSettings settings, bool isRemember, bool hasAppointment,
            bool isSysaToMeeting, bool isSentSysaToMeeting, bool includeAudioDetails)
        {
            var audio = user.AudioInformation;
            var account = user.AccountInformation;
            IsRemember = isRemember;
            HasAppointment = hasAppointment;
            IsSysaToMeeting = isSysaToMeeting;
            IsSentSysaToMeeting = isSentSysaToMeeting;
            IncludeAudioDetails = includeAudioDetails;
            PersonalUrl = account.PersonalLink;
            IsPurlEnabled = account.PersonalLink != null;
            Mode = settings != null ? settings.Mode : (IsPurlEnabled && !account.IsUseOneTimeCode ? MeetingMode.Purl : MeetingMode.Otc);
            IsUseOwnAudio = audio.IsUseOwnAudio;
            OwnConferenceLine = audio.OwnConfLine;
            AccessCode = audio.ConferenceId;

            // The numbers are copies, so choices made in the window leave the user's list alone.
            // Without a saved country list the service's own Priority flags are the choice.
            var numbers = audio.InternationalNumbers ?? new InternationalNumber[0];
            var selected = settings == null ? null : settings.SelectedCountryCodes;
            PhoneNumbers = new ObservableCollection<InternationalNumber>(numbers.Select(n => new InternationalNumber
            {
                CountryCode = n.CountryCode,
                Number = n.Number,
                Priority = selected == null ? n.Priority : selected.Contains(n.CountryCode)
            }));

            NotFoundPhoneNumberCodes = (selected ?? new string[0]).Where(code => numbers.All(n => n.CountryCode != code)).ToArray();
            if (settings != null)
            {
                IsAudioLineOutdated = settings.IsOwnConfLine != audio.IsUseOwnAudio;
                if (settings.IsOwnConfLine)
                {
                    OutdatedOwnConferenceLine = settings.OwnConfLine != audio.OwnConfLine ? settings.OwnConfLine : null;
                    OutdatedAccessCode = settings.AccessCode != audio.ConferenceId ? settings.AccessCode : null;
                }
            }
        }

        public bool IsRemember { get; set; }
        public bool HasAppointment { get; private set; }
        public bool IsSysaToMeeting { get; private set; }
        public bool IsSentSysaToMeeting { get; private set; }
        public bool IncludeAudioDetails { get; set; }
        public string PersonalUrl { get; set; }
        public bool IsPurlEnabled { get; set; }
        public MeetingMode Mode { get; set; }
        public bool IsUseOwnAudio { get; set; }
        public string OwnConferenceLine { get; set; }
        public string AccessCode { get; set; }
        public ObservableCollection<InternationalNumber> PhoneNumbers { get; set; }

        /// <summary>
        /// True when the saved settings were made for the other kind of audio line (own line
        /// versus the service's numbers) than the user has now.
        /// </summary>
        public bool IsAudioLineOutdated { get; private set; }

        /// <summary>
        /// Saved country codes for which the service no longer has a number.
        /// </summary>
        public IEnumerable<string> NotFoundPhoneNumberCodes { get; private set; }

        /// <summary>
        /// The saved own conference line or access code when it differs from the current one,
        /// else null.
        /// </summary>
        public string OutdatedOwnConferenceLine { get; private set; }
        public string OutdatedAccessCode { get; private set; }
    }
}
