/*
 * Contract for reading a path value from the product's uninstall registry entry.
 */
namespace Sysato.Dependencies.SystemInformation
{
    public interface ISysatoRegistryPathProvider 
    {
        string GetSysatoRegistryPath();
    }
}
