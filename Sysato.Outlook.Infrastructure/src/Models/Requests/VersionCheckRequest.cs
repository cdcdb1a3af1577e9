/*
 * Request body carrying a version string for a version check.
 */
namespace Sysato.Outlook.Infrastructure.Models.Requests
{
    public class VersionCheckRequest
    {
        public string Version { get; set; }
    }
}
