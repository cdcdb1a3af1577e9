/*
 * Contract for creating the settings store of one user, selected by that user's email.
 */
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Models.User;

namespace Sysato.Interfaces
{
    public interface IUserSettingsFactory
    {
        ISettings<UserSettings> Create(string userEmail);
    }
}
