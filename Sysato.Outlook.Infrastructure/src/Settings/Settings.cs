using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Outlook.Infrastructure.Settings
{
    /// <summary>
    /// Base of the settings stores; Item is the stored value as Load gives it, cached where the
    /// store caches.
    /// </summary>
    public abstract class Settings<T> : ISettings<T> where T : class
    {
        public abstract void Save(T item);

        public abstract T Load(bool? getCached = null);

        public abstract void Clear();

        public virtual T Item
        {
            get { return Load(true); }
        }
    }
}
