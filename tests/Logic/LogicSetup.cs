/*
 * Builds the object graph the tests run against. A fake for each outside service is registered as
 * an instance in a Unity container, then LogicModule.Initialize registers the logic types on top,
 * and Get resolves from the result. Fields are public so a test can script a fake before resolving
 * and read its recorded calls afterwards. The static Appointment and Sent helpers give appointment
 * fakes in the state most tests need; a test adjusts one by calling With again.
 */
using System;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;
using Sysato.Logic;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;
using Services = Sysato.Outlook.Infrastructure.Interfaces.Services;

namespace Sysato.Tests.Logic
{
    /// <summary>
    /// A container built by LogicModule, as the add-in builds it, over test doubles of everything
    /// outside part 003 (the busy indicator and dialogs stand in for WPF windows).
    /// </summary>
    public class LogicSetup
    {
        /// <summary>
        /// Base address the config fake answers with; tests build their expected URLs from it.
        /// </summary>
        public const string Site = "http://127.0.0.1/";

        public readonly UnityContainer Container = new UnityContainer();
        public readonly EventAggregator Events = new EventAggregator();
        public readonly Fake<ISysatoService> Service = new Fake<ISysatoService>();
        public readonly Fake<IUpdaterService> Updater = new Fake<IUpdaterService>();
        public readonly Fake<ISysaToDialog> Dialog = new Fake<ISysaToDialog>();
        public readonly Fake<IBusyIndicator> Busy = new Fake<IBusyIndicator>();
        public readonly Fake<IProcess> Process = new Fake<IProcess>();
        public readonly Fake<ILogger> Logger = new Fake<ILogger>();
        public readonly Fake<IWebBrowser> Browser = new Fake<IWebBrowser>();
        public readonly Fake<Services.IFeatureTracking> Tracking = new Fake<Services.IFeatureTracking>();
        /// <summary>
        /// The address templates keep their {0} and {1} placeholders, so tests can check how the
        /// logic fills them.
        /// </summary>
        public readonly Fake<ISysatoConfig> Config = new Fake<ISysatoConfig>()
            .With("BaseSysaToUrl", Site).With("LoginAddress", Site + "login?l={0}&f={1}").With("AccountSettingsAddress", Site + "settings")
            .With("LogoutAddress", Site + "logout").With("FeatureTrackingSendingSeconds", 60).With("UpdateCacheTime", 60);
        /// <summary>
        /// The indexer answers with its key, so any localized text equals its resource name, e.g.
        /// "SysaToSender_SendingInvitation".
        /// </summary>
        public readonly Fake<IResourceManager> Resources = new Fake<IResourceManager>()
            .On("get_Item", a => a[0]).With("CurrentLocale", new Locale("en-US"));
        /// <summary>
        /// A plain in-memory store, so tests can set and read Item directly instead of scripting
        /// Load and Save.
        /// </summary>
        public readonly TicketStore Ticket = new TicketStore();

        public LogicSetup()
        {
            // Every outside service is registered before LogicModule runs, so each type it
            // registers resolves with these fakes.
            Container.RegisterInstance<IEventAggregator>(Events);
            Container.RegisterInstance(Service.Object);
            Container.RegisterInstance(Updater.Object);
            Container.RegisterInstance(Dialog.Object);
            Container.RegisterInstance(Busy.Object);
            Container.RegisterInstance(Process.Object);
            Container.RegisterInstance(Logger.Object);
            Container.RegisterInstance(Browser.Object);
            Container.RegisterInstance(Tracking.Object);
            Container.RegisterInstance(Config.Object);
            Container.RegisterInstance(Resources.Object);
            Container.RegisterInstance<ISettings<LoginTicket>>(Ticket);
            // Services that no test scripts get throwaway fakes with only the answers the logic
            // reads.
            Container.RegisterInstance(new Fake<ISysaToSystemInfo>().With("ComputerId", "pc").Object);
            Container.RegisterInstance(new Fake<IValidationErrorHandler>().Object);
            new LogicModule(Container).Initialize();
        }

        public T Get<T>()
        {
            return Container.Resolve<T>();
        }

        /// <summary>
        /// A valid meeting of this user, tomorrow, not sent yet.
        /// </summary>
        public static Fake<IAppointmentData> Appointment()
        {
            // The start comes from the clock, one day ahead, so the meeting is in the future
            // whenever the test runs; the end is one hour later.
            var start = DateTime.UtcNow.AddDays(1);
            return new Fake<IAppointmentData>().With("Subject", "Review").With("StartTimeUtc", start).With("EndTimeUtc", start.AddHours(1))
                .With("IsSameMailAddress", true).With("IsSameUserCreatedAppointment", true).With("MeetingData", new MeetingData());
        }

        public static Fake<IAppointmentData> Sent(Fake<IAppointmentData> appointment, int meetingId = 7)
        {
            // Adds answers to the given fake and returns that same fake, so Sent(Appointment()) is
            // one appointment with both sets of answers.
            return appointment.With("MeetingId", meetingId).With("IsSentSysaToMeeting", true).With("IsSysaToMeeting", true).With("NotModifiedIsSysaToMeeting", true);
        }
    }

    /// <summary>
    /// The stored login ticket, kept in memory.
    /// </summary>
    public class TicketStore : ISettings<LoginTicket>
    {
        public LoginTicket Item { get; set; }

        public void Save(LoginTicket item)
        {
            Item = item;
        }

        /// <summary>
        /// getCached is ignored; every Load returns the current Item, null after Clear.
        /// </summary>
        public LoginTicket Load(bool? getCached = null)
        {
            return Item;
        }

        public void Clear()
        {
            Item = null;
        }
    }
}
