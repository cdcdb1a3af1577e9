/*
 * Read-only configuration: site and account URLs, the Sentry URL, the feature-tracking send
 * interval in seconds, a cache time, debug and version-check flags, the plugin version and the
 * culture.
 */
using System.Runtime.CompilerServices;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface ISysatoConfig
    {
        string BaseSysaToUrl { get; }
        string LoginAddress { get; }
        string AccountSettingsAddress { get; }
        string LogoutAddress { get; }
        string HelpAddress { get; }
        string SentryUrl { get; }
        int FeatureTrackingSendingSeconds { get; }
        int UpdateCacheTime { get; }
        bool IsDebug { get; }
        string PluginVersion { get; }
        string Culture { get; }
        bool DisableVersionCheck { get; }
    }
}
