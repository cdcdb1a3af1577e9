/*
 * Contract for the Office major version, as a string such as 16.
 */
namespace Sysato.Dependencies.SystemInformation
{
    public interface IOfficeVersionProvider
    {
        string GetMajorVersion();
    }
}
