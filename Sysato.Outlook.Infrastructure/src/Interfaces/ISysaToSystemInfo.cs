namespace Sysato.Outlook.Infrastructure.Interfaces
{
    /// <summary>
    /// Facts about the machine and its installs, sent with tracking.
    /// </summary>
    public interface ISysaToSystemInfo
    {
        string ComputerId { get; }

        /// <summary>
        /// Latest (newest) .Net version installed on computer
        /// </summary>
        string DotNetVersion { get; }

        /// <summary>
        /// .Net version that was installed before Sysato
        /// </summary>
        string PreInstallDotNetVersion { get; }

        /// <summary>
        /// Registry Path of Sysato plugin
        /// </summary>
        string SysaToRegistryPath { get; }

        /// <summary>
        /// Operating system type of computer
        /// </summary>
        int OsType { get; }

        /// <summary>
        /// Sysato Outlook Plugin version in x.x.x.x format
        /// </summary>
        string PluginVersion { get; }

        /// <summary>
        /// Outlook version of operating system
        /// </summary>
        string OutlookVersion { get; }

        /// <summary>
        /// OsName is the readable name beside the numeric OsType.
        /// </summary>
        string OsName { get; }
    }
}
