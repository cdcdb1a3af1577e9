/*
 * Shows a page in a WinForms browser after sign-in and reports when the user reaches the page that
 * ends the interruption. The constructor sets the session cookie, hooks Navigated and starts
 * navigating. Each finished navigation is checked, and one that reaches the interruption page
 * publishes ClientMessageCloseEvent.
 */
namespace Sysato.UserInterface.ViewModel
{
    using System;
    using System.Web;
    using System.Windows;
    using System.Windows.Forms;
    using Sysato.Outlook.Infrastructure.BaseClasses;
    using Sysato.Outlook.Infrastructure.Events;
    using Sysato.Outlook.Infrastructure.Interfaces.Services;
    using Sysato.Outlook.Infrastructure.Models.User;
    using Microsoft.Practices.Prism.PubSubEvents;

    public class ClientMessageViewModel : ViewModelBase
    {
        private const string InterruptionPage = "InterruptionEnd.aspx";
        private readonly SiteInfo siteInfo;
        private readonly WebBrowser webBrowser;

        public ClientMessageViewModel(
            SiteInfo siteInfo,
            WebBrowser webBrowser,
            IEventAggregator eventAggregator,
            IResourceManager resourceManager)
            : base(eventAggregator, resourceManager)
        {
            this.siteInfo = siteInfo;
            this.webBrowser = webBrowser;
            // The cookie is set before Navigate, so the very first request to the after-auth URL
            // already carries the ASP.NET session id.
            System.Windows.Application.SetCookie(new Uri(siteInfo.AfterAuthUrl), $"ASP.NET_SessionId={siteInfo.SessionId}");
            this.webBrowser.Navigated += this.OnWebBrowserNavigated;
            this.webBrowser.Navigate(this.siteInfo.AfterAuthUrl);
        }

        private void OnWebBrowserNavigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            // This is a plain substring test on the whole URL, so any path or query that contains
            // the page name counts as a match.
            if (!e.Url.ToString().Contains(InterruptionPage))
            {
                return;
            }

            // This is null when the URL has no OpenExternal parameter, and subscribers receive
            // that null unchanged.
            string openExternalUrl = HttpUtility.ParseQueryString(e.Url.Query)["OpenExternal"];
            base.EventAggregator.GetEvent<ClientMessageCloseEvent>().Publish(openExternalUrl);
        }
    }
}
