using System;
using System.IO;
using System.Linq;
using System.Runtime.Caching;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Windows.Threading;
using MeetingService;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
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
        private readonly string home;

        static AddinRun()
        {
            Bootstrapper.ModulesAfterUserInterface.Add(typeof(DoublesModule));
        }

        private AddinRun(bool storedTicket, Action<MeetingServiceHost> setService)
        {
            home = Path.Combine(Path.GetTempPath(), "sysato-" + Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            MemoryCache.Default.Remove("IsSupportedCache");
            setService?.Invoke(Service);
            Service.Start();
            Host = new OutlookHost("Anna Example", MeetingServiceHost.InternationalEmail);
            DataFolder = Host.Module.applicationPath;
            LogFile = Path.Combine(DataFolder, "Sysato.log");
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
                WriteTicket(MeetingServiceHost.InternationalEmail, MeetingServiceHost.InternationalTicket);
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

        /// <summary>
        /// Sets one value of the add-in's config.json (before the add-in starts).
        /// </summary>
        public void Configure(string key, string value)
        {
            var path = Path.Combine(DataFolder, "config.json");
            var config = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(path));
            config[key] = value;
            File.WriteAllText(path, config.ToString());
        }

        /// <summary>
        /// Waits for what the start-up began: the auto-login and the cached version check, after
        /// which a login check answers at once.
        /// </summary>
        public void LoggedIn()
        {
            Until(() => Caption("adxRibbonButton_66382edb556b44789de48b8a37d69ec6") == "Log out" && MemoryCache.Default.Get("IsSupportedCache") != null, "the auto-login");
        }

        public void WriteTicket(string email, string ticket)
        {
            File.WriteAllText(Path.Combine(DataFolder, "ticket.xml"),
                "<LoginTicket><Email>" + email + "</Email><Ticket>" + ticket + "</Ticket></LoginTicket>");
        }

        public string Caption(string id)
        {
            return Host.Module.GetContainer().Components.OfType<AddinExpress.MSO.ADXRibbonComponent>().First(c => c.Id == id).Caption;
        }

        public string Log => File.Exists(LogFile) ? File.ReadAllText(LogFile) : string.Empty;

        public IUnityContainer Container { get; private set; }

        public IEventAggregator Events => Container.Resolve<IEventAggregator>();

        /// <summary>
        /// An executable script under the run's home folder that records its arguments in the file
        /// named path + ".log" (Mono runs a started file itself, but does not hand a URL to
        /// xdg-open).
        /// </summary>
        public string Script(string name)
        {
            var path = Path.Combine(home, name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, "#!/bin/sh\necho \"$@\" >> \"" + path + ".log\"\n");
            System.Diagnostics.Process.Start("chmod", "+x \"" + path + "\"").WaitForExit();
            return path;
        }

        /// <summary>
        /// Waits until the script ran, and gives its arguments.
        /// </summary>
        public string Ran(string script)
        {
            Until(() => File.Exists(script + ".log") && File.ReadAllText(script + ".log").EndsWith("\n"), script + " to run");
            return File.ReadAllText(script + ".log").Trim();
        }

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
                current.Container = container;
                container.RegisterInstance(current.Dialog.Object);
                container.RegisterInstance(current.Busy.Object);
            }
        }
    }
}
