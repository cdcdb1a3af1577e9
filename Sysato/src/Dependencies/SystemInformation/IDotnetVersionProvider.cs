/*
 * Contract for the installed and pre-install .NET Framework version strings.
 */
namespace Sysato.Dependencies.SystemInformation
{
    public interface IDotnetVersionProvider
    {
        string GetDotNetVersion();
        string GetPreInstallDotNetVersion();
    }
}
