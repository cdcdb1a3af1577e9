/*
 * Registers the user-interface services in the Unity container when Prism initializes the module.
 * Each registration uses a container-controlled lifetime, so every resolve returns the same shared
 * instance.
 */
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Sysato.UserInterface
{
    public class UserInterfaceModule : IModule
    {
        private readonly IUnityContainer container;

        public UserInterfaceModule(IUnityContainer container)
        {
            this.container = container;
        }

        public void Initialize()
        {
            // Virtual-method interception with policy injection only reaches the dialog's virtual
            // members.
            container.RegisterType<ISysaToDialog, SysaToDialog>(new ContainerControlledLifetimeManager(),
              new InterceptionBehavior<PolicyInjectionBehavior>(),
              new Interceptor<VirtualMethodInterceptor>());

            container.RegisterType<IBusyIndicator, SysaToBusyIndicator>(new ContainerControlledLifetimeManager());
        }
    }
}
