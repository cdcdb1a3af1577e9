/*
 * Hosts the sign-in browser in a WPF window, closes the window when login succeeds, and scales the
 * page to the screen's DPI. The window subscribes to LoginCloseEvent before creating
 * LoginViewModel, so a close published by the view model sets DialogResult and closes it. After
 * each document loads, the optical zoom is applied through the ActiveX browser; if that throws, an
 * injected script sets the body zoom instead. Closing the window removes the subscription.
 */
namespace Sysato.UserInterface.Windows
{
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using Sysato.Outlook.Infrastructure.Events;
    using Sysato.Outlook.Infrastructure.Interfaces.Services;
    using Sysato.Outlook.Infrastructure.Models;
    using Sysato.UserInterface.ViewModel;
    using Microsoft.Practices.Prism.PubSubEvents;

    internal partial class LoginView : Window
    {
        private readonly LoginCloseEvent loginCloseEvent;
        private readonly SubscriptionToken subscriptionToken;

        public LoginView(LoginModel loginModel, IEventAggregator eventAggregator, IResourceManager resourceManager)
        {
            if (null == loginModel)
            {
                throw new ArgumentNullException("loginModel");
            }

            InitializeComponent();
            this.loginCloseEvent = eventAggregator.GetEvent<LoginCloseEvent>();
            // The subscription is made before the view model exists, so a close published during
            // its setup is not missed.
            this.subscriptionToken = this.loginCloseEvent.Subscribe(e =>
            {
                this.DialogResult = e;
                this.Close();
            });

            this.DataContext = new LoginViewModel(loginModel, this.WebBrowser, eventAggregator, resourceManager);
            this.WebBrowser.DocumentCompleted += (s, a) => this.NativeZoom(a.Url);
        }

        private void BrowserZoom(Uri url)
        {
            HtmlDocument document = WebBrowser.Document;
            if (document == null)
            {
                return;
            }

            HtmlElement elementHead = document.GetElementsByTagName("head")[0];

            HtmlElement elementScript = document.CreateElement("script");
            if (elementScript == null)
            {
                return;
            }

            dynamic domElement = elementScript.DomElement;
            domElement.text = @"
                            function setZoomAndScroll(zoom){
                                document.body.style.zoom = zoom;
                            };
                            function setZoom(zoom) { 
                                if(document.body) {
                                    setZoomAndScroll(zoom);
                                } else {
                                    document.addEventListener('DOMContentLoaded', function () {
                                       setZoomAndScroll(zoom);
                                    });
                                }
                            };";

            elementHead.AppendChild(elementScript);
            // The zoom is formatted with the current culture, so a comma decimal separator is
            // replaced with a dot for the script. For example, "1,25" becomes "1.25".
            document.InvokeScript("setZoom", new object[] { this.GetZoomValue().ToString().Replace(',', '.') });
        }

        private void NativeZoom(Uri url)
        {
            try
            {
                dynamic activeXBrowser = WebBrowser.ActiveXInstance;
                double zoomValue = this.GetZoomValue();
                // The value is clamped to between 100 and 1000 percent. For example, a DPI scale
                // of 1.5 gives 150, and a scale below 1 still gives 100.
                int apply_percent = Math.Min(1000, Math.Max(100, (int)(zoomValue * 100)));
                activeXBrowser.ExecWB(/*OLECMDID_OPTICAL_ZOOM*/ 63, /*OLECMDEXECOPT_DONTPROMPTUSER*/ 2, apply_percent, null);
            }
            catch (Exception)
            {
                // Any failure of the native zoom falls back to the script-based body zoom.
                this.BrowserZoom(url);
            }
        }

        private double GetZoomValue()
        {
            var source = PresentationSource.FromVisual(this);
            if (source != null && source.CompositionTarget != null)
            {
                // M11 is the horizontal device scale, for example 1.25 at 120 DPI. Before the
                // window has a presentation source, the method falls back to 1.
                return source.CompositionTarget.TransformToDevice.M11;
            }

            return 1D;
        }

        protected override void OnClosed(EventArgs e)
        {
            // Unsubscribing stops later LoginCloseEvent publications from reaching this closed
            // window.
            this.loginCloseEvent.Unsubscribe(this.subscriptionToken);
            base.OnClosed(e);
        }
    }
}
