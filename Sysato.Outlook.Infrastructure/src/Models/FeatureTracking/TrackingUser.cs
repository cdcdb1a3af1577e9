namespace Sysato.Outlook.Infrastructure.Models.FeatureTracking
{
    /// <summary>
    /// Who is tracked: the user with this computer and its installs.
    /// </summary>
    public class TrackingUser
    {
        public string UserId { get; set; }
        public string ComputerId { get; set; }
        public string DotNetVersion { get; set; }
        public int OsType { get; set; }
        public string OsName { get; set; }
        public string OutlookVersion { get; set; }
        public string PluginVersion { get; set; }
        public string SessionGUID { get; set; }
        public string Locale { get; set; }
    }
}
