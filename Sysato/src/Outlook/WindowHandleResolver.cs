/*
 * Supplies the active inspector's window handle by calling ActiveInspectorWindowHandle on the
 * injected Outlook application, passing along the injected logger.
 */
using System;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Outlook
{
    public class WindowHandleResolver : IWindowHandleResolver
    {
        private readonly Microsoft.Office.Interop.Outlook._Application application;
        private readonly ILogger logger;

        public WindowHandleResolver(Microsoft.Office.Interop.Outlook._Application application, ILogger logger)
        {
            this.application = application;
            this.logger = logger;
        }

        public IntPtr ActiveInspectorHandle()
        {
            return application.ActiveInspectorWindowHandle(logger);
        }
    }
}
