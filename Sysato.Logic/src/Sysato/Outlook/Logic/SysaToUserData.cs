/*
 * Holds the signed-in user's data and also serves as the identity for authentication. It starts
 * with empty site, audio and account objects. AddLoginResult replaces the site object, and
 * IsAuthenticated, Saveable and Name read from it. SetAudioAndPersonalInfo copies account and
 * audio fields from a server response into the existing objects in place.
 */
using System;
using System.Security.Principal;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Sysato.Outlook.Infrastructure.Models.User;

namespace Sysato.Outlook.Logic
{
    internal class SysaToUserData : ISysaToUser, IIdentity
    {
        public SysaToUserData()
        {
            // Empty objects let the derived properties dereference without null checks before
            // login.
            SiteInformation = new SiteInfo();
            AudioInformation = new AudioInfo();
            AccountInformation=new AccountInfo();
        }

        public void AddLoginResult(SiteInfo loginResult)
        {
            if (loginResult == null)
            {
                throw new ArgumentNullException("loginResult");
            }
                
            // Replaces the whole site object, so Name, IsAuthenticated and Saveable follow the new
            // result.
            SiteInformation = loginResult;
        }

        public string UserName { get; set; }

        public string UserAddress { get; set; }

        public string SysatoEmail { get; set; }
        
        public UserState UserState { get; set; }

        public SiteInfo SiteInformation { get; set; }

        public AudioInfo AudioInformation { get; private set; }
        
        public AccountInfo AccountInformation { get; private set; }

        public void SetAudioAndPersonalInfo(ResponseOperation response)
        {
            if (response == null)
            {
                throw new ArgumentNullException("response");
            }
            if (response == null)
            {
                return;
            }
            // A response without data leaves everything unchanged.
            var responseData = response.Data;
            if (responseData == null)
            {
                return;
            }
            var personalUrl = responseData.PersonalUrl;

            var conferenceInfo = responseData.Conference;

            // Personal link data is stored before the conference check, so it is kept even when
            // the audio update is skipped.
            if (personalUrl != null)
            {
                AccountInformation.ViewerCode = personalUrl.ViewerCode;
                AccountInformation.PersonalLink = "https://join.me/" + personalUrl.Url;
            }
            // && binds tighter than ||, so the audio update is skipped when conference info is
            // missing, or when custom audio is chosen without a dial-in number. For example,
            // UseCustom true with a null number leaves AudioInformation unchanged.
            if (conferenceInfo == null || conferenceInfo.UseCustom && conferenceInfo.DialInNumber == null)
            {
                return;
            }

            // Changes the existing AudioInfo in place, and null fields in the response keep their
            // previous values.
            var audioInfo = AudioInformation;
            audioInfo.IsUseOwnAudio = conferenceInfo.UseCustom;
            if (conferenceInfo.DialInNumber != null)
            {
                audioInfo.OwnConfLine = conferenceInfo.DialInNumber;
            }
            if (conferenceInfo.AccessCode != null)
            {
                audioInfo.ConferenceId = conferenceInfo.AccessCode;
            }
            if (conferenceInfo.InternationalNumbers != null)
            {
                audioInfo.InternationalNumbers = conferenceInfo.InternationalNumbers;
            }
        }

        /// <summary>
        /// Used by authentication mechanism. Value is not used. 
        /// </summary>
        public string AuthenticationType { get { return "Join.me CLS"; } }

        public bool IsAuthenticated
        {
            get
            {
                // Both a session id and a user email are needed; either one null or empty means
                // not authenticated.
                return 
                    !string.IsNullOrEmpty(SiteInformation.SessionId) &&
                    !string.IsNullOrEmpty(SiteInformation.UserEmail);
            }
        }

        public bool Saveable
        {
            get
            {
                // Saveable only when the login result carried an auto-login ticket.
                return SiteInformation.AutoLoginTicket != null;
            }
        }

        /// <summary>
        /// With IIdentity interface for auto login and User.Identity.Name property [Should be email]
        /// </summary>
        public string Name {
            get
            {
                return SiteInformation.UserEmail;
            }
        }

        public bool HasValidConferenceNumbers
        {
            get
            {
                // True with own audio, or with at least one international number. For example,
                // IsUseOwnAudio false with an empty array gives false.
                return AudioInformation.IsUseOwnAudio || (AudioInformation.InternationalNumbers != null && AudioInformation.InternationalNumbers.Length!=0);
            }
        }
    }
}
