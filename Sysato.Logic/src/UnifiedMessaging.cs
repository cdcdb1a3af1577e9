/*
 * Listens on the event aggregator for user state changes and client message closes. It shows a
 * post-login message dialog and opens the URI chosen when that dialog closes.
 */
using System;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Logic
{
    public class UnifiedMessaging
    {
        private readonly ISysaToDialog dialog;
        private readonly ISiteManager siteManager;
        private UserState? userState;

        public UnifiedMessaging(IEventAggregator eventAggregator, ISysaToDialog dialog, ISiteManager siteManager)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }
            if (dialog == null)
            {
                throw new ArgumentNullException("dialog");
            }
            if (siteManager == null)
            {
                throw new ArgumentNullException("siteManager");
            }
            this.dialog = dialog;
            this.siteManager = siteManager;
            // Prism holds these handlers weakly by default, so the subscriptions last only while
            // the container-held singleton is alive.
            eventAggregator.GetEvent<UserStateChangedEvent>().Subscribe(OnUserStateChanged);
            eventAggregator.GetEvent<ClientMessageCloseEvent>().Subscribe(OnClientMessageClosed);
        }

        /// <summary>
        /// userState starts null, so the first event is always recorded.
        /// </summary>
        private void OnUserStateChanged(ISysaToUser user)
        {
            // Repeated events with an unchanged state are ignored, so the dialog shows once per
            // transition to LoggedIn.
            if (userState.HasValue && (userState.Value == user.UserState))
            {
                return;
            }
            userState = user.UserState;
            // The state is stored before this check, so a later LoggedIn event without a
            // change will not show the dialog.
            if ((userState != UserState.LoggedIn) || string.IsNullOrEmpty(user.SiteInformation.AfterAuthUrl))
            {
                // An empty AfterAuthUrl means nothing is shown, even right after login.
                return;
            }
            dialog.ShowClientMessageDialog(user.SiteInformation);
        }

        private void OnClientMessageClosed(string externalUri)
        {
            // The URI from the close event is passed to the site manager unchanged.
            siteManager.ShowExternalUri(externalUri);
        }
    }
}
