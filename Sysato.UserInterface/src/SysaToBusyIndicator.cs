/*
 * Creates and closes a busy-indicator window through the dispatcher service, and both dispatched
 * actions share the window reference and a stopped flag. If Close's action runs before the show
 * action, the flag keeps the new window hidden.
 */
using System.Diagnostics.CodeAnalysis;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Utils;
using Sysato.UserInterface.Windows;

namespace Sysato.UserInterface
{
    internal class SysaToBusyIndicator : IBusyIndicator
    {
        private readonly IDispatcherService dispatcherService;
        private readonly ILogger logger;
        private BusyIndicatorView busyIndicator;
        private bool isStopped;

        public SysaToBusyIndicator(IDispatcherService dispatcherService, ILogger logger)
        {
            this.dispatcherService = dispatcherService;
            this.logger = logger;
        }

        public void ShowUpdateBusyIndicator(string windowTitle = "join.me")
        {
            Shield.EnsureNotNullOrEmpty(windowTitle, "windowTitle");

            dispatcherService.Dispatch(() =>
            {
                busyIndicator = new BusyIndicatorView(logger)
                {
                    WindowTitle = windowTitle
                };

                // Once Close has run, isStopped is never cleared, so later calls still create a
                // window but never show it.
                if (!isStopped)
                {
                    busyIndicator.Show();
                }
            });
        }

        public void Close()
        {
            dispatcherService.Dispatch(() =>
            {
                isStopped = true;
                if (busyIndicator != null)
                {
                    busyIndicator.Close();
                }
            });
        }
    }
}
