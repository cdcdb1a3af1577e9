// Stand-in for the rest of Prism 5 that the add-in uses: logging enums (Prism.Logging), modules and their
// catalog (Prism.Modularity), DelegateCommand (Prism.Commands), BindableBase and IView (Prism.Mvvm) and
// the Unity bootstrapper (Prism.UnityExtensions).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.PubSubEvents;
using Microsoft.Practices.Unity;

namespace Microsoft.Practices.Prism.Logging
{
    public enum Category
    {
        Debug,
        Exception,
        Info,
        Warn
    }

    public enum Priority
    {
        None,
        High,
        Medium,
        Low
    }
}

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public interface IModuleCatalog
    {
        /// <summary>The module types, in the order they were added (and are initialized).</summary>
        IEnumerable<Type> ModuleTypes { get; }
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<Type> moduleTypes = new List<Type>();

        public IEnumerable<Type> ModuleTypes
        {
            get { return moduleTypes.AsReadOnly(); }
        }

        public ModuleCatalog AddModule(Type moduleType)
        {
            if (moduleType == null || !typeof(IModule).IsAssignableFrom(moduleType))
            {
                throw new ArgumentException("A module type must implement IModule.", "moduleType");
            }
            moduleTypes.Add(moduleType);
            return this;
        }
    }
}

namespace Microsoft.Practices.Prism.Commands
{
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            if (executeMethod == null || canExecuteMethod == null)
            {
                throw new ArgumentNullException(executeMethod == null ? "executeMethod" : "canExecuteMethod");
            }
            execute = executeMethod;
            canExecute = canExecuteMethod;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute()
        {
            execute();
        }

        public bool CanExecute()
        {
            return canExecute();
        }

        public void RaiseCanExecuteChanged()
        {
            // Handlers are held by strong references and called at once; Prism 5's DelegateCommand
            // keeps them through weak references.
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }

        void ICommand.Execute(object parameter)
        {
            Execute();
        }

        bool ICommand.CanExecute(object parameter)
        {
            return CanExecute();
        }
    }
}

namespace Microsoft.Practices.Prism.Mvvm
{
    public interface IView
    {
        object DataContext { get; set; }
    }

    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Stores <paramref name="value"/> and raises PropertyChanged, only when it differs.</summary>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
            {
                return false;
            }
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Raises PropertyChanged for the property named by <c>() => this.Property</c>.</summary>
        protected void OnPropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var member = propertyExpression?.Body as MemberExpression;
            if (member == null)
            {
                // A null expression also gives this ArgumentException, and a field or a static
                // member passes here; Prism throws ArgumentNullException for null and rejects
                // anything but an instance property.
                throw new ArgumentException("The expression must name a property, e.g. () => this.Name.", "propertyExpression");
            }
            OnPropertyChanged(member.Member.Name);
        }
    }
}

namespace Microsoft.Practices.Prism.UnityExtensions
{
    /// <summary>
    /// Starts an application: module catalog, container, shell (optional: CreateShell may return
    /// null), then the modules, each resolved from the container in catalog order.
    /// </summary>
    public abstract class UnityBootstrapper
    {
        private bool useDefaultConfiguration = true;

        public IUnityContainer Container { get; protected set; }

        protected DependencyObject Shell { get; set; }

        protected IModuleCatalog ModuleCatalog { get; private set; }

        public void Run()
        {
            Run(true);
        }

        public virtual void Run(bool runWithDefaultConfiguration)
        {
            useDefaultConfiguration = runWithDefaultConfiguration;
            // Unlike Prism's, this Run makes no logger, service locator or region set-up, and
            // modules start directly, not through an IModuleManager that honours dependencies and
            // initialization modes.
            ModuleCatalog = CreateModuleCatalog();
            ConfigureModuleCatalog();
            Container = CreateContainer();
            ConfigureContainer();
            Shell = CreateShell();
            if (Shell != null)
            {
                InitializeShell();
            }
            InitializeModules();
        }

        protected abstract DependencyObject CreateShell();

        protected virtual void InitializeShell()
        {
        }

        protected virtual IModuleCatalog CreateModuleCatalog()
        {
            return new ModuleCatalog();
        }

        protected virtual void ConfigureModuleCatalog()
        {
        }

        protected virtual IUnityContainer CreateContainer()
        {
            return new UnityContainer();
        }

        /// <summary>
        /// Registers the container itself and, with the default configuration, the module catalog and
        /// an <see cref="IEventAggregator"/> singleton (made here, on the Run thread), unless either is
        /// registered already.
        /// </summary>
        protected virtual void ConfigureContainer()
        {
            Container.RegisterInstance<IUnityContainer>(Container);
            if (!useDefaultConfiguration)
            {
                return;
            }
            // Prism registers the catalog whether or not the default configuration is used, and
            // the event aggregator as a singleton type made on first resolve.
            if (!Container.IsRegistered<IModuleCatalog>())
            {
                Container.RegisterInstance<IModuleCatalog>(ModuleCatalog);
            }
            if (!Container.IsRegistered<IEventAggregator>())
            {
                Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            }
        }

        protected virtual void InitializeModules()
        {
            foreach (var moduleType in ModuleCatalog.ModuleTypes)
            {
                ((IModule)Container.Resolve(moduleType, null)).Initialize();
            }
        }
    }
}
