/*
 * Sends a VersionCheckRequest and yields a bool result.
 */
using Sysato.Outlook.Infrastructure.Models.Requests;
using System.Threading.Tasks;

namespace Sysato.Outlook.Infrastructure.Interfaces.Services
{
    public interface IUpdaterService
    {
        Task<bool> VersionCheck(VersionCheckRequest versionCheckRequest);

    }
}
