/*
 * Registers the logic layer's services in the Unity container when the Prism module system calls
 * Initialize. Every service here is a container-wide singleton, and several also get policy
 * injection so call handlers run around their virtual methods. Named call handlers are registered
 * next. The last step creates the message listener at once so it receives events from start-up.
 */
using System;
using Sysato.Logic.InterceptionHandlers;
using Sysato.Logic.Validation;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Interfaces.Validation;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Sysato.Logic
{
    public class LogicModule : IModule
    {
        private readonly IUnityContainer container;

        public LogicModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            // VirtualMethodInterceptor works through a generated subclass, so only virtual members
            // get the PolicyInjectionBehavior pipeline, and non-virtual calls skip it.
            this.container.RegisterType<Outlook.Infrastructure.Interfaces.Logic.IFeatureTracking, FeatureTracking>(new ContainerControlledLifetimeManager(),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<VirtualMethodInterceptor>());

            this.container.RegisterType<ISiteManager, UI.SiteManager>(new ContainerControlledLifetimeManager(),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<VirtualMethodInterceptor>());

            // This one has no interception, so calls go straight to the class with no handler
            // pipeline.
            this.container.RegisterType<ISysaToUpdater, SysaToUpdater>(new ContainerControlledLifetimeManager());

            this.container.RegisterType<IAuthenticateService, SysatoAuthentication>(new ContainerControlledLifetimeManager(),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<VirtualMethodInterceptor>());

            this.container.RegisterType<IAppointmentValidator, AppointmentValidator>(new ContainerControlledLifetimeManager());
            
            this.container.RegisterType<ISysaToSender, SysaToSender>(new ContainerControlledLifetimeManager(),
                new InterceptionBehavior<PolicyInjectionBehavior>(),
                new Interceptor<VirtualMethodInterceptor>());

            this.container.RegisterType<IUiStatusChecker, UI.UiStatusChecker>(new ContainerControlledLifetimeManager());
            
            this.container.RegisterType<ISysatoMeeting, SysaToMeeting>(new ContainerControlledLifetimeManager());
            this.container.RegisterType<ISysaToEventBuffer, SysaToEventBuffer>(new ContainerControlledLifetimeManager());
            
            // Names let several ICallHandler mappings coexist, whereas a second unnamed mapping
            // would replace the first.
            this.container.RegisterType<ICallHandler, FeatureTrackingHandler>("FeatureTrackingHandler");
            this.container.RegisterType<ICallHandler, TraceHandler>("TraceHandler");
            // These four entries differ only in the InjectionConstructor signature, which picks
            // the constructor overload Unity calls for each name. For example, the DataError
            // variant takes a DataError as its second parameter.
            this.container.RegisterType<ICallHandler, HandleExceptionHandler>("HandleExceptionHandlerAsExceptionType",
                new InjectionConstructor(typeof(ILogger), typeof(string), typeof(Type), typeof(bool)));
            this.container.RegisterType<ICallHandler, HandleExceptionHandler>("HandleExceptionHandlerAsDataError",
                new InjectionConstructor(typeof(ILogger), typeof(Outlook.Infrastructure.Enums.DataError), typeof(Type), typeof(bool)));
            this.container.RegisterType<ICallHandler, HandleExceptionHandler>("HandleExceptionHandlerAsErrorResult",
                new InjectionConstructor(typeof(ILogger), typeof(string), typeof(object)));
            this.container.RegisterType<ICallHandler, HandleExceptionHandler>("HandleExceptionHandlerAsVoid",
                new InjectionConstructor(typeof(ILogger), typeof(string)));

            container.RegisterType<UnifiedMessaging>(new ContainerControlledLifetimeManager());
            // Resolving here builds the singleton now, so its constructor subscribes to events.
            // Without this call no listener would exist until something else asked for one.
            container.Resolve<UnifiedMessaging>();
        }
    }
}
