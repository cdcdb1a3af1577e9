using System;
using System.Runtime.InteropServices;

namespace Sysato.Outlook
{
    /// <summary>
    /// The COM interface through which an Office window gives its native handle.
    /// </summary>
    [ComImport, Guid("00000114-0000-0000-C000-000000000046"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOLEWindow
    {
        void GetWindow(out IntPtr phwnd);

        void ContextSensitiveHelp(bool fEnterMode);
    }
}
