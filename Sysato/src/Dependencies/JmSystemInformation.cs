/*
 * Exposes facts about the machine and host as read-only properties. Each getter calls its injected
 * provider again on every read and keeps nothing itself, so any caching or error fallback comes
 * from the provider. OutlookVersion and OsName query the running process and WMI directly on each
 * read. The constructor stores the providers without null checks, so a null one fails only when
 * its property is read.
 */
using System.Diagnostics;
using System.Linq;
using System.Management;

using Sysato.Dependencies.EvdariaRuntime;
using Sysato.Dependencies.SystemInformation;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Dependencies
{
    /// <summary>
    /// Provides information about the current system.
    /// </summary>
    public class JmSystemInformation : ISysaToSystemInfo
    {
        private readonly IComputerIdProvider computerIdProvider;
        private readonly IDotnetVersionProvider dotnetVersionProvider;
        private readonly ISysatoRegistryPathProvider sysatoRegistryPathProvider;
        private readonly IOsTypeProvider osTypeProvider;
        private readonly ISysatoConfig config;

        #region Constructor
        public JmSystemInformation(
            IComputerIdProvider computerIdProvider,
            IDotnetVersionProvider dotnetVersionProvider,
            ISysatoRegistryPathProvider sysatoRegistryPathProvider,
            IOsTypeProvider osTypeProvider,
            ISysatoConfig config)
        {
            this.computerIdProvider = computerIdProvider;
            this.dotnetVersionProvider = dotnetVersionProvider;
            this.sysatoRegistryPathProvider = sysatoRegistryPathProvider;
            this.osTypeProvider = osTypeProvider;
            this.config = config;
        }

        #endregion

        #region ISysaToSystemInfo Members
        public string ComputerId
        {
            // ComputerIdProvider builds a fresh native wrapper on each call, so every read of this
            // property reaches the native library again.
            get { return this.computerIdProvider.GetComputerId(); }
        }

        public string DotNetVersion
        {
            get { return this.dotnetVersionProvider.GetDotNetVersion(); }
        }

        public string PreInstallDotNetVersion
        {
            // The provider deletes its temp info file on the first read. Later reads see the value
            // only through that provider instance's cache, and only if the value was not empty.
            get { return this.dotnetVersionProvider.GetPreInstallDotNetVersion(); }
        }

        public string SysaToRegistryPath
        {
            get { return this.sysatoRegistryPathProvider.GetSysatoRegistryPath(); }
        }

        public int OsType
        {
            // OsTypeProvider fetches this from the native library once and then returns its cached
            // value.
            get { return this.osTypeProvider.GetOsType(); }
        }

        public string PluginVersion
        {
            get { return this.config.PluginVersion; }
        }

        /// <summary>
        /// Nothing here catches errors, so a failure reading the process module reaches the caller,
        /// unlike OsName.
        /// </summary>
        public string OutlookVersion
        {
            // Reads the version of the host process executable, so it reports the version of
            // whatever app loaded the add-in.
            get { return FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName).ProductVersion; }
        }

        /// <summary>
        /// Returns "Unknown" when the WMI query yields no caption, and null when the query throws.
        /// Callers must handle both values.
        /// </summary>
        public string OsName
        {
            get
            {
                try
                {
                    using (var searcher = new ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem"))
                    using (var objects = searcher.Get())
                    {
                        // Only the first returned object's Caption is used. With no rows,
                        // FirstOrDefault gives null, which the next line turns into "Unknown".
                        var result = objects.Cast<ManagementObject>().Select(x => x.GetPropertyValue("Caption")).FirstOrDefault();
                        return result != null ? result.ToString() : "Unknown";
                    }
                }
                catch
                {
                    // prevent any error inside FA
                    return null;
                }
            }
        }
        #endregion
    }
}
