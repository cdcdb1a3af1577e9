/*
 * Shows dialogs to the user: buy, detailed error, confirmation, general error, expiry, plans,
 * update, download, web login, meeting settings and client messages, using TaskDialogInterop
 * icons. DetailedDialog defaults to an Error icon, while ConfirmDialog and
 * DetailedDialogWithAction default to a Warning icon, each with an empty title unless one is
 * given. WebLoginAsync yields a SiteInfo.
 */
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.User;
using System.Threading.Tasks;
using TaskDialogInterop;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface ISysaToDialog
    {
        void BuySysaToDialog();
        void DetailedDialog(string message, VistaTaskDialogIcon icon = VistaTaskDialogIcon.Error, string title = "");
        bool ConfirmDialog(string message, VistaTaskDialogIcon icon = VistaTaskDialogIcon.Warning, string title = "");
        void GeneralErrorDialog(string emailAddress, string sysaToWebSite);
        void InvitedPresenterDialog();
        void ShowExpiredDialog(bool isMah);
        void SeePlansDialog(bool allowSeePlans);
        bool UpdateSysaToDialog();
        void DownloadDialog(string downloadUrl, string sessionId);
        Task<SiteInfo> WebLoginAsync(LoginModel loginModel);
        void ShowMeetingSettings(Meeting inputMeeting);
        void ShowClientMessageDialog(SiteInfo siteInfo);
        bool DetailedDialogWithAction(string message,string actionName, VistaTaskDialogIcon icon = VistaTaskDialogIcon.Warning, string title = "");

    }
}
