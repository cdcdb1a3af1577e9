/*
 * Returns the native window handle of the active inspector as an IntPtr.
 */
namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IWindowHandleResolver
    {
        System.IntPtr ActiveInspectorHandle();
    }
}
