/*
 * Hosts the download window, whose view model receives the download URL, session id and injected
 * services. Publishing DownloadCloseEvent closes the window, and OnClosed unsubscribes with the
 * saved token.
 */
using System;
using System.Drawing.Imaging;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.UserInterface.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

namespace Sysato.UserInterface.Windows
{
    /// <summary>
    /// Interaction logic for DownloadView.xaml
    /// </summary>
    internal partial class DownloadView
    {
        private readonly DownloadCloseEvent downloadCloseEvent;
        private readonly SubscriptionToken subscriptionToken;

        public DownloadView(string downloadUrl, string sessionId, IEventAggregator eventAggregator, IResourceManager resourceManager, ISysaToSystemInfo sysaToSystemInfo)
        {
            // A null or empty URL throws before any UI is built; sessionId is passed on unchecked.
            if (String.IsNullOrEmpty(downloadUrl))
            {
                throw new ArgumentException("Value cannot be empty.", "downloadUrl");
            }

            InitializeComponent();

            this.downloadCloseEvent = eventAggregator.GetEvent<DownloadCloseEvent>();
            // BeginInvoke queues Close on the window's own dispatcher, so the event can be
            // published from another thread. The handler returns before the window actually
            // closes.
            this.subscriptionToken = this.downloadCloseEvent.Subscribe((e) => this.Dispatcher.BeginInvoke(new Action(this.Close), new object[] { }));
            DataContext = new DownloadViewModel(downloadUrl, sessionId, eventAggregator, resourceManager, sysaToSystemInfo);
        }

        protected override void OnClosed(EventArgs e)
        {
            //unRegister from weak event
            this.downloadCloseEvent.Unsubscribe(subscriptionToken);
            
            base.OnClosed(e);
        }
    }
}
