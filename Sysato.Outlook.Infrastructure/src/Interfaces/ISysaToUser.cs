/*
 * Identity of the signed-in user, extending IIdentity with site, audio and account information,
 * audio and login results, addresses and a UserState. SiteInformation, UserName, UserAddress,
 * SysatoEmail and UserState can be set; the rest are read-only.
 */
using System.Security.Principal;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Sysato.Outlook.Infrastructure.Models.User;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface ISysaToUser : IIdentity
    {
        bool Saveable { get; }
        SiteInfo SiteInformation { get; set; }
        AudioInfo AudioInformation { get; }
        AccountInfo AccountInformation { get; }
        bool HasValidConferenceNumbers { get; }
        void SetAudioAndPersonalInfo(ResponseOperation response);
        void AddLoginResult(SiteInfo login);

        string UserName { get; set; }
        string UserAddress { get; set; }
        string SysatoEmail { get; set; }
        UserState UserState { get; set; }
    }
}
