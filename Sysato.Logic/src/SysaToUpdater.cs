/*
 * Checks whether the installed plugin version is still supported and, if not, offers to launch an
 * external updater. The answer from the updater service is cached in the process-wide MemoryCache
 * for a configured number of seconds. When the user agrees in the dialog, the updater folder is
 * copied to a fresh temp directory and started there with the download page URL and the current
 * locale.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.Caching;
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models.Requests;
using Sysato.Outlook.Infrastructure.Utils;

namespace Sysato.Logic
{
    internal class SysaToUpdater : ISysaToUpdater
    {
        private const string CacheKey = "IsSupportedCache";
        private readonly ISysatoConfig config;
        private readonly IUpdaterService updaterService;
        private readonly ISysaToDialog dialog;
        private readonly IProcess process;
        private readonly IResourceManager resourceManager;

        public SysaToUpdater(
           ISysatoConfig jmConfig,
           IUpdaterService service,
           ISysaToDialog sysaToDialog,
           IProcess updaterProcess,
           IResourceManager resourceManager)
        {
            if (jmConfig == null) throw new ArgumentNullException("jmConfig");
            if (service == null) throw new ArgumentNullException("service");
            if (sysaToDialog == null) throw new ArgumentNullException("sysaToDialog");
            if (updaterProcess == null) throw new ArgumentNullException("updaterProcess");
            if (resourceManager == null) throw new ArgumentNullException("resourceManager");

            this.config = jmConfig;
            this.updaterService = service;
            this.dialog = sysaToDialog;
            this.process = updaterProcess;
            this.resourceManager = resourceManager;
        }

        /// <summary>
        /// Returns true when no update is needed. When one is available it returns false whether or
        /// not the user accepted. CheckForUpdate below uses the opposite sense, where true means an
        /// update exists.
        /// </summary>
        public async Task<bool> CheckAndUpdate()
        {
            if (!await this.IsUpdateAvailable())
            {
                return true;
            }
            if (this.dialog.UpdateSysaToDialog())
            {
                DownloadAndStartUpdater();
            }
            return false;
        }

        public async Task<bool> CheckForUpdate()
        {
            return await this.IsUpdateAvailable();
        }

        public void DownloadAndStartUpdater()
        {
            string dest;
            do
            {
                // Retries with a new random suffix until the name is not an existing directory.
                dest = Path.Combine(Path.GetTempPath(), string.Format("joinmeupdater{0}", new Random().Next()));
            } while (Directory.Exists(dest));

            FileUtils.DirectoryCopy(
                 Path.Combine(
                     Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                     @"join.me for Outlook",
                     "updater"),
                dest,
                true);

            var startInfo = new ProcessStartInfo(Path.Combine(dest, "Sysato.Outlook.Updater.exe"),
                                config.BaseSysaToUrl + "OutlookPluginDownload.aspx " + resourceManager.CurrentLocale.Name)
                                {
                                    WindowStyle = ProcessWindowStyle.Normal,
                                    CreateNoWindow = false,
                                    UseShellExecute = false,
                                };
            process.Start(startInfo);
        }

        private async Task<bool> IsUpdateAvailable()
        {
            var cache = MemoryCache.Default;
            var isSupported = cache.Get(CacheKey) as bool?;
            if (isSupported.HasValue)
            {
                // The cache stores whether the version is supported, so an update is available
                // only when that value is false.
                return !isSupported.Value;
            }
            bool supported = false;
            
                supported = await this.updaterService.VersionCheck(new VersionCheckRequest()
            {
                Version = config.PluginVersion
            });
			
            // Expiry is absolute: with UpdateCacheTime at 300 the answer is reused for five
            // minutes, then the service is asked again.
            cache.Add(CacheKey, supported, DateTime.Now.AddSeconds(config.UpdateCacheTime));

            return !supported;
        }
    }
}
