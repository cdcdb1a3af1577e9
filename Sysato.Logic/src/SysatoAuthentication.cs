/*
 * Signs the user in and out and keeps the session alive while signed in. Login runs a version
 * check first, unless config disables it, and stops there if that check fails. It then returns at
 * once when already authenticated, tries the stored auto-login ticket, and finally falls back to a
 * web login dialog. The web login stores a new ticket before signing in. A successful
 * authentication fills in the shared user object, starts a five-minute keep-alive timer and
 * publishes UserStateChangedEvent. Logout clears the ticket, replaces the user object and
 * publishes again; the constructor's subscription stops the timer on any state other than
 * LoggedIn.
 */
using System;
using System.Security.Principal;
using System.Threading.Tasks;
using System.Windows.Threading;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Sysato.Outlook.Infrastructure.Models.User;
using Sysato.Outlook.Logic;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Logic
{
    public class SysatoAuthentication : IAuthenticateService
    {
        /// <summary>
        /// Compared case-insensitively with the client message's parameter name in TryAutoLogin to
        /// pick up the after-auth URL.
        /// </summary>
        private const string AfterAuthUrlParameterName = "afterauthurl";
        /// <summary>
        /// Passed as the second format argument of config.LoginAddress, after the locale name.
        /// </summary>
        private const string LoginFrameId = "LOGIN_FRAME_ID_PLACEHOLDER";
        /// <summary>
        /// Stored email and ticket, read by both login paths and cleared by Logout.
        /// </summary>
        private readonly ISettings<LoginTicket> autoLoginTicket;
        private readonly IEventAggregator eventAggregator;
        private readonly ISysatoConfig config;
        private readonly ISysaToDialog dialog;
        private readonly IResourceManager resourceManager;
        private readonly ISysaToUpdater sysaToUpdater;

        private readonly ISysatoService service;
        private readonly ISiteManager siteManager;
        /// <summary>
        /// Ticks every 300 seconds and calls KeepAliveAsync without awaiting it, so a failed
        /// keep-alive is not observed here.
        /// </summary>
        private readonly DispatcherTimer keepAliveTimer;

        private SiteInfo loginSiteInfo;
        /// <summary>
        /// Replaced on Logout, so code holding an earlier SysaToUser reference keeps the old
        /// object.
        /// </summary>
        private ISysaToUser jmUserData;

        public SysatoAuthentication(
            IEventAggregator eventAggregator,
            ISysatoConfig jmConfig,
            ISysatoService jmService,
            ISiteManager site,
            ISettings<LoginTicket> loginSettings,
            ISysaToUpdater jmUpdater,
            ISysaToDialog jmDialog,
            IResourceManager resourceManager)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }

            if (jmConfig == null)
            {
                throw new ArgumentNullException("jmConfig");
            }

            if (jmService == null)
            {
                throw new ArgumentNullException("jmService");
            }

            if (site == null)
            {
                throw new ArgumentNullException("site");
            }

            if (jmDialog == null)
            {
                throw new ArgumentNullException("jmDialog");
            }

            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }

            if (jmUpdater == null)
            {
                throw new ArgumentNullException("jmUpdater");
            }

            this.eventAggregator = eventAggregator;
            this.config = jmConfig;
            this.service = jmService;
            this.siteManager = site;
            this.autoLoginTicket = loginSettings;
            this.sysaToUpdater = jmUpdater;
            this.dialog = jmDialog;
            this.resourceManager = resourceManager;
            this.jmUserData = new SysaToUserData();
            this.keepAliveTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(300) };
            this.keepAliveTimer.Tick += (s, e) => this.service.KeepAliveAsync();
            // The subscription stops the timer on any state other than LoggedIn; with
            // keepSubscriberReferenceAlive set to true, the handler stays alive as long as the
            // aggregator does.
            this.eventAggregator.GetEvent<UserStateChangedEvent>().Subscribe(user => this.keepAliveTimer.Stop(), ThreadOption.PublisherThread, true, (user) => user.UserState != UserState.LoggedIn);
        }

        public bool IsLoggedIn
        {
            // Comes from the user object's own IsAuthenticated, not from the UserState this class
            // sets.
            get { return this.SysaToUser.IsAuthenticated; }
        }

        public bool CanAutoLogin
        {
            // Auto-login is possible only when a stored item exists and it carries a ticket; the
            // email is not checked.
            get { return this.autoLoginTicket.Item != null && this.autoLoginTicket.Item.Ticket != null; }
        }

        public ISysaToUser SysaToUser
        {
            get
            {
                return this.jmUserData;
            }
        }

        [HandleException("Login error", false)]
        public virtual async Task<bool> Login()
        {
            // A failed update check ends login before any session state is looked at.
            if (!this.config.DisableVersionCheck && !await this.sysaToUpdater.CheckAndUpdate())
            {
                return false;
            }

            // An authenticated user skips both login paths and returns true.
            if (this.IsLoggedIn)
            {
                return true;
            }

            if (await this.AutoLogin())
            {
                return true;
            }

            return await this.TryWebLogin();
        }

        [HandleException("AutoLogin error", false)]
        public virtual async Task<bool> AutoLogin()
        {
            // Without a stored ticket, no service call is made.
            if (!CanAutoLogin)
            {
                return false;
            }

            return await TryAutoLogin();
        }

        /// <summary>
        /// Order matters: the ticket is cleared and saved before the user object is replaced, so a
        /// later auto-login cannot reuse it. Only name and address carry over to the new
        /// logged-out user.
        /// </summary>
        public virtual void Logout()
        {
            this.siteManager.Logout();
            this.service.Logout();
            this.autoLoginTicket.Item.Ticket = null;
            this.autoLoginTicket.Save(autoLoginTicket.Item);
            this.loginSiteInfo = new SiteInfo();
            this.jmUserData = new SysaToUserData { UserName = this.jmUserData.UserName, UserAddress = this.jmUserData.UserAddress, UserState = UserState.Logout };
            this.eventAggregator.GetEvent<UserStateChangedEvent>().Publish(SysaToUser);
        }

        private async Task<bool> TryWebLogin()
        {
            // Argument 0 is the current locale name, e.g. en-US, and argument 1 is the login frame
            // id.
            var address = string.Format(this.config.LoginAddress, this.resourceManager.CurrentLocale.Name, LoginFrameId);
            this.loginSiteInfo = await this.dialog.WebLoginAsync(new LoginModel(address, autoLoginTicket.Item));

            // A null result or one without a session leaves the stored ticket and the user object
            // unchanged.
            if (this.loginSiteInfo == null || !this.loginSiteInfo.HasSession)
            {
                return false;
            }

            this.SysaToUser.SiteInformation = this.loginSiteInfo;
            // The web login's email and ticket become the stored auto-login ticket before the
            // sign-in attempt below.
            autoLoginTicket.Save(new LoginTicket(loginSiteInfo.UserEmail, loginSiteInfo.AutoLoginTicket));
            
            if (await TryAutoLogin())
            {
                return true;
            }

            // On a failed sign-in the emails are cleared on the current user object. Logout then
            // clears the stored ticket and publishes a logged-out user.
            SysaToUser.SiteInformation.UserEmail = null;
            SysaToUser.SysatoEmail = null;
            this.Logout();
            return false;
        }

        private async Task<bool> TryAutoLogin()
        {
            // Sends the stored ticket together with the current session id of the user's site
            // information.
            var authenticationResult = await this.service.AuthenticateAsync(autoLoginTicket.Item.Ticket, this.SysaToUser.SiteInformation.SessionId);

            if (authenticationResult == null)
            {
                // A null result leaves the user state, the timer and the event untouched.
                return false;
            }

            // The timer starts before UserState is set to LoggedIn, so the stop handler
            // subscribed in the constructor does not fire for this sign-in.
            this.keepAliveTimer.Start();
            this.SysaToUser.UserState = UserState.LoggedIn;
            // The bearer returned by the service replaces the session id that was sent.
            this.SysaToUser.SiteInformation.SessionId = authenticationResult.AuthorizationBearer;
            this.SysaToUser.SiteInformation.TrackingId = authenticationResult.TrackingId;
            this.SysaToUser.SiteInformation.UserEmail = autoLoginTicket.Item.Email;
            this.SysaToUser.SysatoEmail = autoLoginTicket.Item.Email;
            this.SysaToUser.SiteInformation.AutoLoginTicket = autoLoginTicket.Item.Ticket;
            this.SysaToUser.AccountInformation.IsMahUser = authenticationResult.IsMah;
            // Numeric status values from the result are converted to int and cast to the local
            // enums.
            this.SysaToUser.AccountInformation.Subscription = (SubsubscriptionStatus)Convert.ToInt32(authenticationResult.SubscriptionStatusInfo);
            this.SysaToUser.AccountInformation.SubscriptionType= (SubscriptionType)Convert.ToInt32(authenticationResult.SubscriptionType);
            // A missing free-subscription reason stays null instead of becoming the enum's zero
            // value.
            this.SysaToUser.AccountInformation.FreeSubscriptionReason = authenticationResult.FreeSubscriptionReason == null ? default(FreeSubscriptionReason?) : (FreeSubscriptionReason)Convert.ToInt32(authenticationResult.FreeSubscriptionReason);
            this.SysaToUser.AccountInformation.IsHardTrial = authenticationResult.IsHardTrial;
            this.SysaToUser.AccountInformation.HasSeatAssigned = authenticationResult.HasSeatAssigned;

            // AfterAuthUrl is set only when the message's parameter name matches, e.g.
            // AfterAuthUrl or afterauthurl; otherwise any earlier value stays.
            if (authenticationResult.ClientMessage != null
                && string.Equals(authenticationResult.ClientMessage.ParameterName, AfterAuthUrlParameterName, StringComparison.InvariantCultureIgnoreCase))
            {
                this.SysaToUser.SiteInformation.AfterAuthUrl = authenticationResult.ClientMessage.Url;
            }

            // Profile and product data are loaded only for the no-available-seat status.
            if (this.SysaToUser.AccountInformation.Subscription == SubsubscriptionStatus.NoAvailableSeat)
            {
                this.SysaToUser.SetAudioAndPersonalInfo(await this.service.LoadProfileAndProductAsync());
            }

            // Published last, so subscribers see the fully filled user; its LoggedIn state does
            // not pass the timer-stop filter.
            this.eventAggregator.GetEvent<UserStateChangedEvent>().Publish(SysaToUser);
            return true;
        }
    }
}
