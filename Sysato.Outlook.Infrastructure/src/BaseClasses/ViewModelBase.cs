using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Microsoft.Practices.Prism.Mvvm;
using Microsoft.Practices.Prism.PubSubEvents;

namespace Sysato.Outlook.Infrastructure.BaseClasses
{
    /// <summary>
    /// Base of the view models: property change notification with the event aggregator and the
    /// localized strings at hand.
    /// </summary>
    public abstract class ViewModelBase : BindableBase
    {
        protected ViewModelBase(IEventAggregator eventAggregator, IResourceManager resourceManager)
        {
            EventAggregator = eventAggregator;
            ResourceManager = resourceManager;
        }

        protected IEventAggregator EventAggregator { get; private set; }

        protected IResourceManager ResourceManager { get; private set; }
    }
}
