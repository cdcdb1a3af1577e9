/*
 * Collects usage events and sends them to a tracking service on a timer. The constructor checks
 * its dependencies, starts a timer that calls Send at the configured interval, and tracks the .NET
 * version values at once. It also subscribes to logins: each logged-in event stores the tracking
 * id and identifies the user and computer to the service. The Track overloads wrap a feature in an
 * event stamped with the current TrackingId. Send flushes what the service holds and logs
 * failures.
 */
using System;
using System.Collections.Generic;
using System.Windows.Threading;
using Microsoft.Practices.Prism.PubSubEvents;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models.FeatureTracking;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;


namespace Sysato.Logic
{
    class FeatureTracking : Outlook.Infrastructure.Interfaces.Logic.IFeatureTracking
    {
        private readonly Outlook.Infrastructure.Interfaces.Services.IFeatureTracking tracking;
        private readonly IResourceManager resourceManager;

        private readonly ILogger logger;
        private readonly string computerUniqueId;
        /// <summary>
        /// A DispatcherTimer ticks on the dispatcher of the thread that created it, so Send runs
        /// there.
        /// </summary>
        private readonly DispatcherTimer featureTrackingTimer;

        public FeatureTracking(IEventAggregator eventAggregator,
            ISysatoConfig config,
            ISysaToSystemInfo systemInfo,
            Outlook.Infrastructure.Interfaces.Services.IFeatureTracking featureTrackingService,
            ILogger logger,
            IResourceManager resourceManager)
        {
            if (eventAggregator == null)
            {
                throw new ArgumentNullException("eventAggregator");
            }
            if (config == null)
            {
                throw new ArgumentNullException("config");
            }
            if (systemInfo == null)
            {
                throw new ArgumentNullException("systemInfo");
            }
            if (featureTrackingService == null)
            {
                throw new ArgumentNullException("featureTrackingService");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }
            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }
            // A non-empty computer id is required, and construction fails without one.
            if (string.IsNullOrEmpty(systemInfo.ComputerId))
            {
                throw new ArgumentException("Value cannot be empty.", "IsNullOrEmpty");
            }
            tracking = featureTrackingService;
            this.resourceManager = resourceManager;
            this.logger = logger;
            this.computerUniqueId = systemInfo.ComputerId;

            // For example, a setting of 60 calls Send every minute. The timer starts here, so
            // sending begins before any login.
            featureTrackingTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(config.FeatureTrackingSendingSeconds) };
            featureTrackingTimer.Tick += (s, e) => Send();
            featureTrackingTimer.Start();

            // These events are tracked before the login handler has run, so they carry the
            // TrackingId value at that time, which is null on a new instance.
            if (!string.IsNullOrWhiteSpace(systemInfo.PreInstallDotNetVersion))
            {
                Track(Feature.PLATFORM_PRE_INSTALL_DOT_NET_VERSION, "PreInstallDotNetVersion", systemInfo.PreInstallDotNetVersion);
            }

            if (!string.IsNullOrWhiteSpace(systemInfo.DotNetVersion))
            {
                Track(Feature.PLATFORM_DOT_NET_VERSION, "DotNetVersion", systemInfo.DotNetVersion);
            }

            // The handler runs on a background thread, and it is kept subscribed by a strong
            // reference. The filter lets through only the LoggedIn state, and each login
            // overwrites TrackingId for the events that follow.
            eventAggregator.GetEvent<UserStateChangedEvent>().Subscribe(user =>
            {
                TrackingId = user.SiteInformation.TrackingId;

                tracking.Identify(new TrackingUser
                {
                    // UserIdentifier + ComputerIdentifier => Clients ID  
                    UserId = TrackingId,
                    ComputerId = systemInfo.ComputerId,
                    DotNetVersion = systemInfo.DotNetVersion,
                    OsType = systemInfo.OsType,
                    OsName = systemInfo.OsName,
                    OutlookVersion = systemInfo.OutlookVersion,
                    PluginVersion = systemInfo.PluginVersion,

                    SessionGUID = user.SiteInformation.SessionId,
                    Locale = resourceManager.CurrentLocale.Name
                });
            }, ThreadOption.BackgroundThread, true, user => user.UserState == UserState.LoggedIn);
        }

        /// <summary>
        /// It is read when each event is built, so every event keeps the id that was current at
        /// Track time.
        /// </summary>
        public string TrackingId { get; set; }

        public void Track(Feature feature, IDictionary<string, object> properties = null)
        {
            // The properties dictionary may be null, and it is passed on as given.
            tracking.Track(new TrackingData(TrackingId, new TrackingEvent(feature, properties)));
        }

        public void Track(Feature feature, string metaPropertyName, object property)
        {
            var featureEvent = new TrackingEvent(feature);
            // The property is attached only when both the name and the value are present;
            // otherwise the event is tracked without it.
            if (!string.IsNullOrEmpty(metaPropertyName) && property != null)
            {
                featureEvent.AddProperty(metaPropertyName, property);
            }
            tracking.Track(new TrackingData(TrackingId, featureEvent));
        }

        public void Track(Feature feature)
        {
            tracking.Track(new TrackingData(TrackingId, new TrackingEvent(feature)));
        }

        public void Send()
        {
            try
            {
                // A failure is logged and swallowed, so an exception never escapes the timer tick.
                tracking.Send();
            }
            catch (Exception ex)
            {
                logger.Log("Feature tracking exception", ex);
                return;
            }
        }
    }
}
