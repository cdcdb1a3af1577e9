using System.Collections.Generic;
using System.Globalization;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Outlook.Infrastructure
{
    /// <summary>
    /// Looks keys up in the registered resources, in the order they were registered, for the
    /// current locale; each resource set falls back from the locale to its language and then to
    /// its neutral strings. A key no resource holds gives null.
    /// </summary>
    public class ResourceManager : IResourceManager
    {
        private readonly List<System.Resources.ResourceManager> managers = new List<System.Resources.ResourceManager>();
        private CultureInfo culture;

        public ResourceManager()
        {
            culture = CultureInfo.CurrentUICulture;
            CurrentLocale = new Locale(culture.Name);
        }

        public string this[string key]
        {
            get
            {
                foreach (var manager in managers)
                {
                    var value = manager.GetString(key, culture);
                    if (value != null)
                    {
                        return value;
                    }
                }

                return null;
            }
        }

        public Locale CurrentLocale { get; private set; }

        /// <summary>
        /// A name that is no culture leaves the locale as it was.
        /// </summary>
        public void ChangeLocale(string newLocaleName)
        {
            try
            {
                culture = CultureInfo.GetCultureInfo(newLocaleName);
            }
            catch (CultureNotFoundException)
            {
                return;
            }

            CurrentLocale = new Locale(culture.Name);
        }

        public void RegisterManager(System.Resources.ResourceManager resourceManager)
        {
            managers.Add(resourceManager);
        }
    }
}
