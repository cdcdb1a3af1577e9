/*
 * Contract for the native OS type wrappers; OsTypeProvider calls Initialize before RetrieveOsType.
 */
namespace Sysato.Dependencies.EvdariaRuntime
{
    public interface IOsTypeWrapper
    {
        int RetrieveOsType();
        void Initialize(int major, int minor, int fix, int build);
    }
}
