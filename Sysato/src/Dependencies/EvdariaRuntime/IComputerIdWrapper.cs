/*
 * Contract for a wrapper that reads the computer id from native code.
 */
namespace Sysato.Dependencies.EvdariaRuntime
{
    public interface IComputerIdWrapper
    {
        string GetComputerId();
    }
}
