/*
 * Wires the add-in's Unity container under Prism at startup. ConfigureContainer reads config.json
 * from the add-in's folder, sets up the resource manager and its locale, and then registers each
 * service, most of them as container-wide singletons. ConfigureModuleCatalog orders the modules:
 * the dialogs' module first, any test modules next, and the logic's module last. The AddinModule
 * passed in supplies the data folder and the Outlook application object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using Sysato.DataService;
using Sysato.Dependencies;
using Sysato.Dependencies.EvdariaRuntime;
using Sysato.Dependencies.SystemInformation;
using Sysato.Interfaces;
using Sysato.Logic;
using Sysato.Outlook;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Settings;
using Sysato.UserInterface;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Sysato
{
    /// <summary>
    /// Builds the add-in's container: the host application, the settings, the services, the
    /// Outlook wrappers and system information, then the dialogs' and the logic's modules.
    /// An Outlook add-in has no shell window.
    /// </summary>
    public class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// Modules initialized between the dialogs' module and the logic's; empty in Outlook. The
        /// tests add one that puts recording doubles in place of the WPF dialogs, which can't
        /// load under Mono.
        /// </summary>
        internal static readonly List<Type> ModulesAfterUserInterface = new List<Type>();

        /// <summary>
        /// Kept from construction so that ConfigureContainer, which the Prism bootstrap sequence
        /// runs later, can read its folder and its Outlook application.
        /// </summary>
        private readonly AddinModule addinModule;

        public Bootstrapper(AddinModule addinModule)
        {
            this.addinModule = addinModule;
        }

        protected override DependencyObject CreateShell()
        {
            return null;
        }

        protected override void ConfigureModuleCatalog()
        {
            // The ModulesAfterUserInterface comment relies on this order of AddModule calls.
            var catalog = (ModuleCatalog)ModuleCatalog;
            catalog.AddModule(typeof(UserInterfaceModule));
            ModulesAfterUserInterface.ForEach(module => catalog.AddModule(module));
            catalog.AddModule(typeof(LogicModule));
        }

        protected override void ConfigureContainer()
        {
            // The base registers Prism's own services first, including the event aggregator that
            // Logger takes in its constructor.
            base.ConfigureContainer();
            var dataFolder = addinModule.applicationPath;
            var configFile = new JmFileSystem(Path.Combine(dataFolder, "config.json"));
            // When config.json does not exist, null is passed instead of the file object, which
            // leaves SysaToConfig with JmAppSettings alone.
            var config = new SysaToConfig(configFile.Exists() ? configFile : null, new JmAppSettings());
            var resourceManager = new Outlook.Infrastructure.ResourceManager();
            // Only the add-in's own resource set is registered, so a key missing from it gives
            // null from the indexer.
            resourceManager.RegisterManager(Resources.Resources.ResourceManager);
            // An empty Culture keeps the UI culture picked at construction, and ChangeLocale
            // ignores a name that is no culture.
            if (!string.IsNullOrEmpty(config.Culture))
            {
                resourceManager.ChangeLocale(config.Culture);
            }

            Container.RegisterInstance(addinModule);
            Container.RegisterInstance<_Application>(addinModule.OutlookApp);
            Container.RegisterInstance<ISysatoConfig>(config);
            Container.RegisterInstance<IResourceManager>(resourceManager);
            Container.RegisterType<ILogger, Logger>(new ContainerControlledLifetimeManager());
            // Created here, on the thread that runs the bootstrapper, which must be the UI thread
            // because DispatcherService binds to the current dispatcher.
            Container.RegisterInstance<IDispatcherService>(new DispatcherService());
            // The login ticket is stored as ticket.xml in the data folder, next to config.json.
            Container.RegisterInstance<ISettings<LoginTicket>>(new FileSettings<LoginTicket>(Path.Combine(dataFolder, "ticket.xml")));
            Container.RegisterInstance<IUserSettingsFactory>(new UserSettingsFactory(dataFolder));
            Container.RegisterType<IAppointmentSettingsFactory, AppointmentSettingsFactory>(new ContainerControlledLifetimeManager());
            // The null lifetime gives a new intercepted AppointmentSettings on every resolve,
            // registered under its own type.
            RegisterIntercepted<AppointmentSettings<Outlook.Infrastructure.Models.User.UserSettings>, AppointmentSettings<Outlook.Infrastructure.Models.User.UserSettings>>(null);

            // ContainerControlledLifetimeManager makes each of these one shared instance for the
            // container's lifetime, created on first resolve.
            Container.RegisterType<ISysaToServiceProxy, SysaToServiceProxy>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ISysatoService, SysatoService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IUpdaterService, UpdaterService>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IFeatureTracking, FeatureTrackingService>(new ContainerControlledLifetimeManager());

            Container.RegisterType<IProcess, JmProcess>(new ContainerControlledLifetimeManager());
            // Registered as a ready instance bound to the current user's Cookies special folder.
            Container.RegisterInstance<IDirectory>(new JmDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Cookies)));
            Container.RegisterType<ICookie, JmCookie>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IWebBrowser, JmWebBrowser>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IWindowHandleResolver, WindowHandleResolver>(new ContainerControlledLifetimeManager());

            // InjectionConstructor passes Outlook's version string, read once here, to
            // OfficeVersionProvider. The two interception entries match what RegisterIntercepted
            // adds; they are written out because of the extra constructor argument.
            Container.RegisterType<IOfficeVersionProvider, OfficeVersionProvider>(new ContainerControlledLifetimeManager(),
                new InjectionConstructor(addinModule.OutlookApp.Version),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<VirtualMethodInterceptor>());
            RegisterIntercepted<IOfficeArchitectureProvider, OfficeArchitectureProvider>(new ContainerControlledLifetimeManager());
            RegisterIntercepted<IComputerIdProvider, ComputerIdProvider>(new ContainerControlledLifetimeManager());
            RegisterIntercepted<IOsTypeProvider, OsTypeProvider>(new ContainerControlledLifetimeManager());
            RegisterIntercepted<IDotnetVersionProvider, DotnetVersionProvider>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ISysatoRegistryPathProvider, SysatoRegistryPathProvider>(new ContainerControlledLifetimeManager());
            Container.RegisterType<ISysaToSystemInfo, JmSystemInformation>(new ContainerControlledLifetimeManager());

            Container.RegisterType<IOutlookAppointmentFactory, OutlookAppointmentFactory>(new ContainerControlledLifetimeManager());
            // Transient, so each resolve of IOutlookAppointment gets a new intercepted object.
            RegisterIntercepted<IOutlookAppointment, OutlookAppointment>(null);
            Container.RegisterType<IValidationErrorHandler, ValidationErrorHandler>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IOutlookRibbon, OutlookRibbon>(new ContainerControlledLifetimeManager());
            Container.RegisterType<IOutlookSyncAgent, OutlookSyncAgent>(new ContainerControlledLifetimeManager());
            RegisterIntercepted<IOutlook, Outlook.Outlook>(new ContainerControlledLifetimeManager());
        }

        /// <summary>
        /// Registers with the interception that the type's HandleException, TraceCall and tracking
        /// attributes need; a null lifetime makes a new object on each resolve.
        /// </summary>
        private void RegisterIntercepted<TFrom, TTo>(LifetimeManager lifetimeManager) where TTo : TFrom
        {
            // VirtualMethodInterceptor builds a subclass, so only the virtual members of TTo are
            // intercepted, and TTo cannot be sealed.
            Container.RegisterType<TFrom, TTo>(lifetimeManager,
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<VirtualMethodInterceptor>());
        }
    }
}
