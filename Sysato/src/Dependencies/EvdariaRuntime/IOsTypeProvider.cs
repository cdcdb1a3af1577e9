/*
 * Contract for getting an integer OS type, implemented by OsTypeProvider.
 */
namespace Sysato.Dependencies.EvdariaRuntime
{
    public interface IOsTypeProvider
    {
        int GetOsType();
    }
}
