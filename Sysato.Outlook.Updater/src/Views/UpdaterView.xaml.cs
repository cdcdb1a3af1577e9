/*
 * Main updater window. Its constructor receives the event aggregator and resource manager from the
 * container and builds its own view model, which starts the whole update as soon as it is
 * constructed.
 */
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Microsoft.Practices.Prism.Mvvm;
using System.Windows;
using Microsoft.Practices.Prism.PubSubEvents;
using Sysato.Outlook.Updater.ViewModels;
using Sysato.Outlook.Updater.Logic;
using Sysato.Outlook.Updater.Helper;

namespace Sysato.Outlook.Updater.Views
{
    public partial class UpdaterView : Window, IView
    {
        public UpdaterView( IEventAggregator eventAggregator, IResourceManager resourceManager)
        {
            InitializeComponent();
            DataContext = new UpdaterViewModel( eventAggregator,resourceManager);
        }
    }
}
