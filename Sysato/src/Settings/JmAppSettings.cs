/*
 * Implements ISysatoConfig by reading each value from Settings.Default at the moment it is asked
 * for, so nothing is copied or cached here. PluginVersion is the one exception: it is the version
 * of the executing assembly.
 */
namespace Sysato.Settings
{
    using System.Reflection;

    using Sysato.Outlook.Infrastructure.Interfaces;
    using Sysato.Properties;

    public class JmAppSettings : ISysatoConfig
    {
        public string LoginAddress => Settings.Default.LoginAddress;

        public string AccountSettingsAddress => Settings.Default.AccountSettingsAddress;

        public string LogoutAddress => Settings.Default.LogoutAddress;

        public string HelpAddress => Settings.Default.HelpAddress;

        public string SentryUrl => Settings.Default.SentryUrl;

        public int FeatureTrackingSendingSeconds => Settings.Default.FeatureTrackingSendingSeconds;

        public int UpdateCacheTime => Settings.Default.UpdateCacheTime;

        public bool IsDebug => Settings.Default.IsDebug;

        public string PluginVersion
        {
            get
            {
                return Assembly.GetExecutingAssembly().GetName().Version.ToString();
            }
        }

        public string Culture => Settings.Default.Culture;

        /// <summary>
        /// The only virtual member, so a subclass can replace this one value while the rest still
        /// come from Settings.Default.
        /// </summary>
        public virtual bool DisableVersionCheck => Settings.Default.DisableVersionCheck;

        public string BaseSysaToUrl => Settings.Default.BaseSysaToUrl;
    }
}
