namespace Sysato.Properties
{
    using System.Configuration;

    /// <summary>
    /// The add-in's built-in settings (read through JmAppSettings); the addresses point at the
    /// meeting service on this machine. A config.json in the add-in's data folder replaces them
    /// all (see SysaToConfig).
    /// </summary>
    internal sealed partial class Settings : ApplicationSettingsBase
    {
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:8765/")]
        public string BaseSysaToUrl
        {
            get { return (string)this["BaseSysaToUrl"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:8765/Login.aspx?locale={0}&frame={1}")]
        public string LoginAddress
        {
            get { return (string)this["LoginAddress"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:8765/Settings.aspx")]
        public string AccountSettingsAddress
        {
            get { return (string)this["AccountSettingsAddress"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:8765/Logout.aspx")]
        public string LogoutAddress
        {
            get { return (string)this["LogoutAddress"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("http://127.0.0.1:8765/Help.aspx")]
        public string HelpAddress
        {
            get { return (string)this["HelpAddress"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string SentryUrl
        {
            get { return (string)this["SentryUrl"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("60")]
        public int FeatureTrackingSendingSeconds
        {
            get { return (int)this["FeatureTrackingSendingSeconds"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("3600")]
        public int UpdateCacheTime
        {
            get { return (int)this["UpdateCacheTime"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool IsDebug
        {
            get { return (bool)this["IsDebug"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("")]
        public string Culture
        {
            get { return (string)this["Culture"]; }
        }

        [ApplicationScopedSetting, DefaultSettingValue("False")]
        public bool DisableVersionCheck
        {
            get { return (bool)this["DisableVersionCheck"]; }
        }
    }
}
