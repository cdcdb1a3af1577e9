/*
 * Builds a configuration once at construction and then serves it from plain fields. When a config
 * file is given and exists, its JSON is deserialized into a second SysaToConfig and Initialize
 * copies that object's values into this one; otherwise Initialize copies them from defaultConfig.
 * Values are never merged: with a file present, defaultConfig is not read at all, and any key the
 * JSON lacks leaves its field at null, 0 or false. Setters allow later changes, and PluginVersion
 * is always read from the assembly rather than stored.
 */
namespace Sysato.Settings
{
    using System;
    using System.Reflection;

    using Sysato.Outlook.Infrastructure.Interfaces;

    using Newtonsoft.Json;

    /// <summary>
    /// Holds service addresses and options, filled either from a JSON file or by copying another
    /// ISysatoConfig. Private fields carry [JsonProperty] so the deserializer can fill them
    /// directly.
    /// </summary>
    public class SysaToConfig : ISysatoConfig
    {
        /// <summary>
        /// Set only when the file existed at construction; ReadSetting is its only reader.
        /// </summary>
        private readonly IFile configFile;

        public SysaToConfig(IFile configFile, ISysatoConfig defaultConfig)
        {
            // With no file given, or none on disk, every value is copied from defaultConfig and
            // configFile stays null, so ReadSetting is never reached.
            if (configFile == null || !configFile.Exists())
            {
                this.Initialize(defaultConfig);
                return;
            }

            this.configFile = configFile;
            this.Initialize(this.ReadSetting());
        }

        /// <summary>
        /// [JsonProperty] without a name uses the field name as the JSON key, so the file's keys
        /// are names such as "baseSysaToUrl" and "loginAddress".
        /// </summary>
        [JsonProperty]
        private string baseSysaToUrl;

        [JsonProperty]
        private string loginAddress;

        [JsonProperty]
        private string accountSettingsAddress;

        [JsonProperty]
        private string logoutAddress;

        [JsonProperty]
        private string helpAddress;

        [JsonProperty]
        private string sentryUrl;

        [JsonProperty]
        private int featureTrackingSendingSeconds;

        [JsonProperty]
        private int updateCacheTime;

        [JsonProperty]
        private bool isDebug;

        [JsonProperty]
        private string culture;

        [JsonProperty]
        private bool disableVersionCheck;

        public string BaseSysaToUrl
        {
            get
            {
                return this.baseSysaToUrl;
            }

            set
            {
                this.baseSysaToUrl = value;
            }
        }

        public string LoginAddress
        {
            get
            {
                return this.loginAddress;
            }

            set
            {
                this.loginAddress = value;
            }
        }

        public string AccountSettingsAddress
        {
            get
            {
                return this.accountSettingsAddress;
            }

            set
            {
                this.accountSettingsAddress = value;
            }
        }

        public string LogoutAddress
        {
            get
            {
                return this.logoutAddress;
            }

            set
            {
                this.logoutAddress = value;
            }
        }

        public string HelpAddress
        {
            get
            {
                return this.helpAddress;
            }

            set
            {
                this.helpAddress = value;
            }
        }

        public string SentryUrl
        {
            get
            {
                return this.sentryUrl;
            }

            set
            {
                this.sentryUrl = value;
            }
        }

        public int FeatureTrackingSendingSeconds
        {
            get
            {
                return this.featureTrackingSendingSeconds;
            }

            set
            {
                this.featureTrackingSendingSeconds = value;
            }
        }

        public int UpdateCacheTime
        {
            get
            {
                return this.updateCacheTime;
            }

            set
            {
                this.updateCacheTime = value;
            }
        }

        public bool IsDebug
        {
            get
            {
                return this.isDebug;
            }

            set
            {
                this.isDebug = value;
            }
        }

        /// <summary>
        /// Not stored and not copied by Initialize, so neither the file nor defaultConfig can
        /// change it.
        /// </summary>
        public string PluginVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        public string Culture
        {
            get
            {
                return this.culture;
            }

            set
            {
                this.culture = value;
            }
        }

        public bool DisableVersionCheck
        {
            get
            {
                return this.disableVersionCheck;
            }

            set
            {
                this.disableVersionCheck = value;
            }
        }

        /// <summary>
        /// Returns a new instance built from the file, or this instance itself when the file does
        /// not exist (the constructor takes the defaults before that can happen).
        /// </summary>
        private ISysatoConfig ReadSetting()
        {
            if (this.configFile.Exists())
            {
                var fileContent = this.configFile.ReadAllText();
                // The created object has no parameterless constructor, so Json.NET goes through
                // the public one. With no configFile or defaultConfig in the JSON, both arrive
                // null and Initialize(null) does nothing; the [JsonProperty] fields are then
                // filled from the file. Invalid JSON throws here, and the exception leaves the
                // constructor.
                return JsonConvert.DeserializeObject<SysaToConfig>(fileContent);
            }

            // Reached only if the file vanished after the constructor's own Exists check.
            // Initialize(this) then copies each field onto itself, so all stay at null, 0 or
            // false.
            return this;
        }

        private void Initialize(ISysatoConfig config)
        {
            // A null config, whether from defaultConfig or from a JSON file holding the literal
            // null, leaves every field at null, 0 or false.
            if (config == null)
            {
                return;
            }

            // Copies all eleven stored values, one field per property; a property added to the
            // class needs a line here or it keeps its default.
            this.loginAddress = config.LoginAddress;
            this.accountSettingsAddress = config.AccountSettingsAddress;
            this.logoutAddress = config.LogoutAddress;
            this.helpAddress = config.HelpAddress;
            this.sentryUrl = config.SentryUrl;
            this.featureTrackingSendingSeconds = config.FeatureTrackingSendingSeconds;
            this.updateCacheTime = config.UpdateCacheTime;
            this.isDebug = config.IsDebug;
            this.culture = config.Culture;
            this.disableVersionCheck = config.DisableVersionCheck;
            this.baseSysaToUrl = config.BaseSysaToUrl;
        }
    }
}
