/*
 * Looks up localized strings by key for CurrentLocale, allows switching the locale by name, and
 * registers .NET ResourceManager instances.
 */
using System.Resources;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Outlook.Infrastructure.Interfaces.Services
{
    public interface IResourceManager
    {
        string this[string key] { get; }
        Locale CurrentLocale { get; }
        void ChangeLocale(string newLocaleName);
        void RegisterManager(System.Resources.ResourceManager resourceManager);
    }
}
