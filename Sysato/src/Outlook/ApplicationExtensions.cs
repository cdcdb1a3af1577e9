/*
 * Returns the native window handle of Outlook's active inspector through the IOLEWindow interface,
 * logging any failure and returning IntPtr.Zero instead.
 */
namespace Sysato.Outlook
{
    using System;
    using System.Runtime.InteropServices;

    using AddinExpress.MSO;

    using Sysato.Outlook.Infrastructure.Interfaces;

    using Microsoft.Office.Interop.Outlook;

    public static class ApplicationExtensions
    {
        public static IntPtr ActiveInspectorWindowHandle(this _Application application, ILogger logger)
        {
            Inspector inspector = null;
            try
            {
                inspector = application.ActiveInspector();
                var window = inspector as IOLEWindow;
                // A null inspector or a failed cast makes this call throw, which leads to the
                // logged IntPtr.Zero path.
                window.GetWindow(out var handle);
                return handle;
            }
            catch (System.Exception ex)
            {
                logger.Log("Issue while tried to get the window handle for Outlook", ex);
            }
            finally
            {
                // Runs on success and failure alike, after the handle has been read, so the
                // inspector's COM reference is released either way.
                if (inspector != null && Marshal.IsComObject(inspector))
                {
                    Marshal.ReleaseComObject(inspector);
                }
            }

            return IntPtr.Zero;
        }
    }
}
