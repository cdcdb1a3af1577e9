/*
 * Checks for plugin updates, optionally applying them, or downloads and starts the updater.
 */
using System.Threading.Tasks;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface ISysaToUpdater
    {
        Task<bool> CheckAndUpdate();
        Task<bool> CheckForUpdate();
        void DownloadAndStartUpdater();
    }
}
