/*
 * Contract for getting the computer id, implemented by ComputerIdProvider.
 */
namespace Sysato.Dependencies.EvdariaRuntime
{
    public interface IComputerIdProvider
    {
        string GetComputerId();
    }
}
