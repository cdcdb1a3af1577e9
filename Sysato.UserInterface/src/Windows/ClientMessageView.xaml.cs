/*
 * Hosts a site-message window whose view model receives the site info and the window's WebBrowser
 * control. The window closes itself when a ClientMessageCloseEvent is published, and removes that
 * subscription in OnClosed so the event stops referring to a closed window.
 */
using System;
using System.Windows;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models.User;
using Sysato.UserInterface.ViewModel;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.UserInterface.Windows
{
    /// <summary>
    /// Interaction logic for ClientMessageView.xaml
    /// </summary>
    public partial class ClientMessageView
    {
        private readonly ClientMessageCloseEvent clientMessageCloseEvent;
        private readonly SubscriptionToken subscriptionToken;

        public ClientMessageView(SiteInfo siteInfo, IEventAggregator eventAggregator, IResourceManager resourceManager)
        {
            // The null check comes before InitializeComponent, so no UI is built for a missing
            // siteInfo.
            if (siteInfo == null)
            {
                throw new ArgumentNullException("siteInfo");
            }

            InitializeComponent();

            this.clientMessageCloseEvent = eventAggregator.GetEvent<ClientMessageCloseEvent>();
            // Close is called directly in the handler, with no dispatcher marshalling, unlike
            // DownloadView.
            this.subscriptionToken = this.clientMessageCloseEvent.Subscribe((e) => this.Close());
            DataContext = new ClientMessageViewModel(siteInfo, this.WebBrowser, eventAggregator, resourceManager);
        }

        protected override void OnClosed(EventArgs e)
        {
            //unRegister from weak event
            this.clientMessageCloseEvent.Unsubscribe(subscriptionToken);

            base.OnClosed(e);
        }
    }
}
