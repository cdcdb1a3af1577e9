/*
 * Sets up the Prism and Unity startup for the updater. ConfigureContainer registers the updater
 * window as one container-owned instance and adds a resource manager that wraps the project's
 * resource strings. CreateShell resolves that window and InitializeShell makes it the
 * application's main window. Run shows it once the base startup sequence has finished.
 */
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;
using Sysato.Outlook.Updater.Views;
using Sysato.Outlook.Infrastructure;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Updater.Resources;
namespace Sysato.Outlook.Updater
{
    public class BootStrapper : UnityBootstrapper
    {
        public override void Run( bool runWithDefaultConfiguration )
        {
            base.Run( runWithDefaultConfiguration );
            // Showing the window here works only after base.Run, because InitializeShell has
            // already set MainWindow to the shell by then.
            System.Windows.Application.Current.MainWindow.Show();
        }


        #region overriders
        protected override System.Windows.DependencyObject CreateShell()
        {
            return this.Container.Resolve<UpdaterView>();
        }
        protected override void InitializeShell()
        {
            base.InitializeShell();
            System.Windows.Application.Current.MainWindow = ( System.Windows.Window )this.Shell;
        }
        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();
            this.Container.RegisterType<UpdaterView>( new ContainerControlledLifetimeManager() );
            ResourceManager resourceManager = new ResourceManager();
            resourceManager.RegisterManager( Resources.Resources.ResourceManager );
            this.Container.RegisterInstance<IResourceManager>( resourceManager );
        }
        #endregion
    }
}
