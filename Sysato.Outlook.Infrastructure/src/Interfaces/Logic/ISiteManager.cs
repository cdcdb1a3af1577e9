/*
 * Opens site pages: settings (awaitable, optionally on the audio part), help, the main site, buy,
 * pricing, any external URI, and logout.
 */
using System.Threading.Tasks;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface ISiteManager
    {
        Task ShowSettingsPage(bool openAudio);
        void ShowSiteHelp();
        void ShowSite(bool autoLogin);
        void ShowSiteBuy();
        void ShowSitePricing();
        void ShowExternalUri(string uri);
        void Logout();
    }
}
