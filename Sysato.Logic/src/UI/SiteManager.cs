using System;
using System.Threading.Tasks;
using Microsoft.Practices.Unity;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;

namespace Sysato.Logic.UI
{
    /// <summary>
    /// Opens the site's pages in the default browser, signed in through a one-time login ticket
    /// where the page needs the user. A page that can't be opened is logged, not thrown.
    /// </summary>
    public class SiteManager : ISiteManager
    {
        private const string OneTimeLoginTicketParameterName = "oneTimeLoginTicket";
        private const string AudioAnchor = "#audio";

        private readonly ISysatoConfig config;
        private readonly ISysatoService service;
        private readonly IProcess process;
        private readonly IUnityContainer container;

        /// <summary>
        /// The hidden web browser is resolved through the container only when Logout runs, since
        /// it is a window control.
        /// </summary>
        public SiteManager(ISysatoConfig config, ISysatoService service, IProcess process, IUnityContainer container)
        {
            if (config == null) throw new ArgumentNullException("config");
            if (service == null) throw new ArgumentNullException("service");
            if (process == null) throw new ArgumentNullException("process");
            if (container == null) throw new ArgumentNullException("container");

            this.config = config;
            this.service = service;
            this.process = process;
            this.container = container;
        }

        [HandleException("Show settings page error")]
        public virtual async Task ShowSettingsPage(bool openAudio)
        {
            var url = WithTicket(config.AccountSettingsAddress, await service.GetOneTimeLoginTicketAsync());
            Open(openAudio ? url + AudioAnchor : url);
        }

        public virtual void ShowSiteHelp()
        {
            Open(config.HelpAddress);
        }

        /// <summary>
        /// Signs in on the site only when asked and the service has a session.
        /// </summary>
        public virtual void ShowSite(bool autoLogin)
        {
            if (autoLogin && service.SessionId != null)
            {
                ShowSiteWithTicket();
                return;
            }
            Open(config.BaseSysaToUrl);
        }

        public virtual void ShowSiteBuy()
        {
            Open(config.BaseSysaToUrl + "buy");
        }

        public virtual void ShowSitePricing()
        {
            Open(config.BaseSysaToUrl + "pricing");
        }

        public virtual void ShowExternalUri(string uri)
        {
            if (!string.IsNullOrEmpty(uri))
            {
                Open(uri);
            }
        }

        /// <summary>
        /// The logout page ends the site session in the hidden browser, which also deletes its
        /// cookies.
        /// </summary>
        [HandleException("Site logout error")]
        public virtual void Logout()
        {
            container.Resolve<IWebBrowser>().Navigate(config.LogoutAddress);
        }

        [HandleException("Show site error")]
        protected virtual async Task ShowSiteWithTicket()
        {
            Open(WithTicket(config.BaseSysaToUrl, await service.GetOneTimeLoginTicketAsync()));
        }

        [HandleException("Open page error")]
        protected virtual void Open(string url)
        {
            process.Start(url);
        }

        private static string WithTicket(string url, string ticket)
        {
            return string.Format("{0}{1}{2}={3}", url, url.Contains("?") ? "&" : "?", OneTimeLoginTicketParameterName, Uri.EscapeDataString(ticket));
        }
    }
}
