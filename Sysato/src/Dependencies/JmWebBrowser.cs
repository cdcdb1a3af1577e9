/*
 * Navigates a WPF WebBrowser to a URI with a Referer header built from the configured base URL,
 * then clears cookie files through the injected cookie manager. Disposing releases the browser
 * control.
 */
using System;
using System.Windows.Controls;

using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Dependencies
{
    public class JmWebBrowser : IWebBrowser, IDisposable
    {
        private readonly WebBrowser browser;
        private readonly ICookie cookie;
        private readonly ISysatoConfig config;

        public JmWebBrowser(ICookie cookieManager, ISysatoConfig config)
        {
            this.browser = new WebBrowser();
            this.cookie = cookieManager;
            this.config = config;
        }

        public void Navigate(string uri)
        {
            // An empty uri also throws ArgumentNullException.
            if (string.IsNullOrEmpty(uri))
            {
                throw new ArgumentNullException("uri");
            }

            string additionalHeaders = string.Format("Referer: {0}", this.config.BaseSysaToUrl);
            // Navigation is queued on the browser's dispatcher and runs later, so the cookie
            // deletion below may run before navigation starts.
            this.browser.Dispatcher.BeginInvoke(new Action(delegate
            {
                this.browser.Navigate(new Uri(uri), null, null, additionalHeaders);
            }));

            this.cookie.DeleteAll();
        }

        #region IDisposable Members

        public void Dispose()
        {
            this.Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.browser.Dispose();
            }
        }

        #endregion
    }
}
