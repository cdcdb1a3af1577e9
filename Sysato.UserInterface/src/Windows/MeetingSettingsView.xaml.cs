/*
 * Shows the meeting settings dialog for one meeting and closes it when SettingsCloseEvent is
 * published. The constructor rejects a null meeting, subscribes to the event before creating
 * MeetingSettingsViewModel, and the window removes that subscription when it closes.
 */
namespace Sysato.UserInterface.Windows
{
    using System;
    using System.Windows;
    using Sysato.Outlook.Infrastructure.Events;
    using Sysato.Outlook.Infrastructure.Interfaces.Logic;
    using Sysato.Outlook.Infrastructure.Interfaces.Services;
    using Sysato.Outlook.Infrastructure.Models;
    using Sysato.UserInterface.ViewModel;
    using Microsoft.Practices.Prism.PubSubEvents;

    internal partial class MeetingSettingsView : Window
    {
        private readonly SettingsCloseEvent settingsCloseEvent;
        private readonly SubscriptionToken subscriptionToken;

        public MeetingSettingsView(
            Meeting currentMeeting,
            IEventAggregator eventAggregator,
            IResourceManager resourceManager,
            ISiteManager siteManager)
        {
            if (null == currentMeeting)
            {
                throw new ArgumentNullException("currentMeeting");
            }

            this.InitializeComponent();
            this.settingsCloseEvent = eventAggregator.GetEvent<SettingsCloseEvent>();
            // The event's payload is ignored, so any publication closes the window.
            this.subscriptionToken = this.settingsCloseEvent.Subscribe(e =>
            {
                this.Close();
            });

            this.DataContext = new MeetingSettingsViewModel(currentMeeting, eventAggregator, resourceManager, siteManager);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Unsubscribing ensures that a later settings close does not call Close on a window
            // that is already closed.
            this.settingsCloseEvent.Unsubscribe(this.subscriptionToken);
            base.OnClosed(e);
        }
    }
}
