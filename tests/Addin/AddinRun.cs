using System;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Threading;
using MeetingService;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Newtonsoft.Json;
using OutlookStandIn;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Tests.Logic;
using SysatoHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Sysato.Tests.Addin
{
    /// <summary>
    /// The add-in as Outlook runs it: the host example on the Outlook stand-in, the add-in's own
    /// Bootstrapper and modules, the meeting-service stand-in on a free loopback port, all on one
    /// UI thread with a dispatcher. Only the WPF dialogs and busy indicator (which can't load
    /// under Mono) are replaced by recording doubles, through DoublesModule.
    /// </summary>
    public sealed class AddinRun
    {
        private static AddinRun current;

        static AddinRun()
        {
            Bootstrapper.ModulesAfterUserInterface.Add(typeof(DoublesModule));
        }

        private AddinRun(bool storedTicket, Action<MeetingServiceHost> setService)
        {
            var home = Path.Combine(Path.GetTempPath(), "sysato-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            MemoryCache.Default.Remove("IsSupportedCache");
            setService?.Invoke(Service);
            Service.Start();
            Host = new OutlookHost("Anna Example", MeetingServiceHost.InternationalEmail);
            DataFolder = Host.Module.applicationPath;
            LogFile = Path.Combine(home, "join.me for Outlook", "Sysato.log");
            Directory.CreateDirectory(DataFolder);
            var site = Service.BaseUrl;
            File.WriteAllText(Path.Combine(DataFolder, "config.json"), JsonConvert.SerializeObject(new
            {
                baseSysaToUrl = site,
                loginAddress = site + "Login.aspx?locale={0}&frame={1}",
                accountSettingsAddress = site + "Settings.aspx",
                logoutAddress = site + "Logout.aspx",
                helpAddress = site + "Help.aspx",
                featureTrackingSendingSeconds = 3600,
                updateCacheTime = 3600
            }));
            if (storedTicket)
            {
                WriteTicket(MeetingServiceHost.InternationalTicket);
            }
        }

        public MeetingServiceHost Service { get; } = new MeetingServiceHost();

        public OutlookHost Host { get; }

        public OutlookApplication Outlook => Host.Application;

        public Fake<ISysaToDialog> Dialog { get; } = new Fake<ISysaToDialog>();

        public Fake<IBusyIndicator> Busy { get; } = new Fake<IBusyIndicator>();

        public string DataFolder { get; }

        public string LogFile { get; }

        /// <summary>
        /// Runs the test body on a fresh add-in's UI thread; the add-in is started unless asked not
        /// to, and the service stopped afterwards.
        /// </summary>
        public static void Run(Action<AddinRun> body, bool storedTicket = true, bool start = true, Action<MeetingServiceHost> setService = null)
        {
            ExceptionDispatchInfo failure = null;
            var thread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new DispatcherContext(Dispatcher.CurrentDispatcher));
                current = new AddinRun(storedTicket, setService);
                try
                {
                    if (start)
                    {
                        current.Host.Start();
                    }

                    body(current);
                }
                catch (Exception exception)
                {
                    failure = ExceptionDispatchInfo.Capture(exception);
                }
                finally
                {
                    current.Service.Stop();
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            failure?.Throw();
        }

        /// <summary>
        /// Lets the UI thread work (awaits, timers, the event buffer) until the condition holds.
        /// </summary>
        public void Until(Func<bool> condition, string what)
        {
            var deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "Timed out waiting for " + what);
                var frame = new DispatcherFrame();
                Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() => frame.Continue = false));
                Dispatcher.PushFrame(frame);
                Thread.Sleep(10);
            }
        }

        public void WriteTicket(string ticket)
        {
            File.WriteAllText(Path.Combine(DataFolder, "ticket.xml"),
                "<LoginTicket><Email>" + MeetingServiceHost.InternationalEmail + "</Email><Ticket>" + ticket + "</Ticket></LoginTicket>");
        }

        public string Caption(string id)
        {
            return Host.Module.GetContainer().Components.OfType<AddinExpress.MSO.ADXRibbonComponent>().First(c => c.Id == id).Caption;
        }

        public string Log => File.Exists(LogFile) ? File.ReadAllText(LogFile) : string.Empty;

        /// <summary>
        /// Registered after the dialogs' module, so its doubles replace the WPF dialog and busy
        /// indicator before the logic's module resolves them.
        /// </summary>
        public class DoublesModule : IModule
        {
            private readonly IUnityContainer container;

            public DoublesModule(IUnityContainer container)
            {
                this.container = container;
            }

            public void Initialize()
            {
                container.RegisterInstance(current.Dialog.Object);
                container.RegisterInstance(current.Busy.Object);
            }
        }
    }
}
