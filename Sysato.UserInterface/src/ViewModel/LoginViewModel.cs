/*
 * Runs a web sign-in inside a WinForms browser and captures the session data from the page that
 * follows a login. The constructor requires the model and the browser, hooks four browser events
 * and opens the base address. DocumentCompleted re-requests the base address after a 401 page,
 * enables the context menu and pre-fills the email field. A key handler maps clipboard and
 * selection shortcuts to document commands. Once Navigated reaches a URL containing loggedin.aspx,
 * the parsed SiteInfo is stored on the model, all four handlers are removed, and LoginCloseEvent
 * is published with true.
 */
namespace Sysato.UserInterface.ViewModel
{
    using System;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Web;
    using System.Windows.Forms;
    using Sysato.Outlook.Infrastructure.BaseClasses;
    using Sysato.Outlook.Infrastructure.Events;
    using Sysato.Outlook.Infrastructure.Interfaces.Services;
    using Sysato.Outlook.Infrastructure.Models;
    using Sysato.Outlook.Infrastructure.Models.User;
    using Microsoft.Practices.Prism.PubSubEvents;

    internal class LoginViewModel : ViewModelBase
    {
        private const string EmailElementId = "email";
        /// <summary>
        /// These ids are the candidate password field ids of the sign-in page.
        /// </summary>
        private readonly string[] passwordElementIds = { "password", "password1", "password2" };
        private readonly LoginModel loginModel;
        private readonly WebBrowser webBrowser;

        public LoginViewModel(
            LoginModel loginData,
            WebBrowser browser,
            IEventAggregator eventAggregator,
            IResourceManager resourceManager)
            : base(eventAggregator, resourceManager)
        {
            if (null == loginData)
            {
                throw new ArgumentNullException("loginData");
            }

            if (null == browser)
            {
                throw new ArgumentNullException("browser");
            }

            this.loginModel = loginData;
            this.webBrowser = browser;
            this.webBrowser.Navigated += this.OnNavigated;
            this.webBrowser.Navigating += this.OnNavigating;
            this.webBrowser.DocumentCompleted += this.OnDocumentCompleted;
            this.webBrowser.PreviewKeyDown += this.OnPreviewKeyDown;

            this.webBrowser.Navigate(this.loginModel.BaseAddress);
        }

        public SiteInfo LoginSiteInformation { get; set; }

        private void OnNavigating(object s, WebBrowserNavigatingEventArgs e)
        {
            if (webBrowser.Document == null)
            {
                return;
            }

            // The handler is removed from the outgoing document, so it is not added a second time
            // when DocumentCompleted fires for the next page.
            this.webBrowser.Document.ContextMenuShowing -= this.OnContextMenuShowing;
        }

        private void OnDocumentCompleted(object s, WebBrowserDocumentCompletedEventArgs e)
        {
            if (this.webBrowser.Document == null)
            {
                return;
            }

            // A 401 page sends the browser back to the base address, but the rest of this handler
            // still runs for the current document.
            if (this.webBrowser.Document.Title.Contains("401 - Unauthorized"))
            {
                this.webBrowser.Navigate(this.loginModel.BaseAddress);
            }

            this.webBrowser.Document.ContextMenuShowing += this.OnContextMenuShowing;
            this.SetEmailValue();
        }

        private void SetEmailValue()
        {
            if (this.loginModel.LoginTicket == null || this.webBrowser.Document == null)
            {
                return;
            }

            HtmlElement emailElement = this.webBrowser.Document.All[EmailElementId];
            // The model's email is written only into an existing, empty field, so text the user
            // has already typed is kept.
            if (emailElement == null || !string.IsNullOrEmpty(emailElement.GetAttribute("value")))
            {
                return;
            }

            emailElement.SetAttribute("value", this.loginModel.LoginTicket.Email);
        }

        private bool IsExecutable()
        {
            if (this.webBrowser.Document == null)
            {
                return false;
            }

            return true;
        }

        private void OnContextMenuShowing(object sender, HtmlElementEventArgs e)
        {
            // Setting ReturnValue to true lets the browser show its own context menu whenever a
            // document is loaded.
            e.ReturnValue = this.IsExecutable();
        }

        private void OnPreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Both the Ctrl and the Shift/Insert forms of copy, paste and cut are mapped, along
            // with Ctrl+A and Delete. Any other key is left to the browser.
            switch (e.KeyData)
            {
                case Keys.Control | Keys.Insert:
                case Keys.Control | Keys.C:
                    this.WebBrowserCommandExecute(WebBrowserCommands.Copy);
                    break;
                case Keys.Shift | Keys.Insert:
                case Keys.Control | Keys.V:
                    this.WebBrowserCommandExecute(WebBrowserCommands.Paste);
                    break;
                case Keys.Shift | Keys.Delete:
                case Keys.Control | Keys.X:
                    this.WebBrowserCommandExecute(WebBrowserCommands.Cut);
                    break;
                case Keys.Control | Keys.A:
                    this.WebBrowserCommandExecute(WebBrowserCommands.SelectAll);
                    break;
                case Keys.Delete:
                    this.WebBrowserCommandExecute(WebBrowserCommands.Delete);
                    break;
            }
        }

        private void WebBrowserCommandExecute(WebBrowserCommands command, string value = null)
        {
            if (this.webBrowser.Document != null && this.IsExecutable())
            {
                // The enum member's name is passed as the command identifier string, and the
                // browser shows no UI for the command.
                this.webBrowser.Document.ExecCommand(command.ToString(), false, value);
            }
        }

        private void OnNavigated(object sender, WebBrowserNavigatedEventArgs e)
        {
            this.LoginProcess(e.Url.ToString());
            // A navigation to any page other than loggedin.aspx leaves LoginSiteInformation null
            // and keeps the handlers attached.
            if (null == this.LoginSiteInformation)
            {
                return;
            }

            this.loginModel.SiteResult = this.LoginSiteInformation;

            // The handlers are detached before the close event, so the browser's later events no
            // longer reach this view model.
            this.webBrowser.Navigated -= this.OnNavigated;
            this.webBrowser.Navigating -= this.OnNavigating;
            this.webBrowser.DocumentCompleted -= this.OnDocumentCompleted;
            this.webBrowser.PreviewKeyDown -= this.OnPreviewKeyDown;
            this.EventAggregator.GetEvent<LoginCloseEvent>().Publish(true);
        }

        private void LoginProcess(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                throw new ArgumentException("Value cannot be empty.", "url");
            }

            if (!url.ToLower().Contains("loggedin.aspx"))
            {
                return;
            }

            // The full URL is parsed, not just its query. As a result, the first pair's value is
            // the text after the first '=', and that value becomes the session id.
            NameValueCollection data = HttpUtility.ParseQueryString(url);
            this.LoginSiteInformation = new SiteInfo
            {
                SessionId = data.GetValues(0).FirstOrDefault(),
                AutoLoginTicket = data["autologinticket"],
                UserEmail = data[EmailElementId].Replace(' ', '+'),
                UserHash = data["userhash"],
                TrackingId = data["trackingid"],
                KeepAliveMinutes = Convert.ToInt32(data["keepaliveminutes"])
            };
        }
    }
}
