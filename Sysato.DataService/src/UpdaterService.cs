using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models.Requests;

namespace Sysato.DataService
{
    /// <summary>
    /// Asks the meeting service whether the add-in's version is still supported.
    /// </summary>
    public class UpdaterService : IUpdaterService
    {
        private readonly ISysaToServiceProxy proxy;

        public UpdaterService(ISysaToServiceProxy proxy)
        {
            this.proxy = proxy;
        }

        public async Task<bool> VersionCheck(VersionCheckRequest versionCheckRequest)
        {
            return (await proxy.VersionCheckAsync(versionCheckRequest)).IsSuccess;
        }
    }
}
