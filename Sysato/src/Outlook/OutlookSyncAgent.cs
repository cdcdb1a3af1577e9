/*
 * Polls the active appointment on a one-second DispatcherTimer and pushes its state into the
 * ribbon. The timer ticks only between StartButtonStateSync and StopButtonStateSync, and Dispose
 * also stops it. Each tick, and each direct SyncNow call, builds an appointment wrapper through
 * the factory. When the wrapper holds an appointment, it updates the ribbon, and then it disposes
 * the wrapper.
 */
using System;
using System.Windows.Threading;
using Sysato.Interfaces;
using Sysato.Logic;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Outlook
{
    /// <summary>
    /// Keeps the appointment ribbon in step with the active inspector's appointment: every second
    /// while started, and on each SyncNow.
    /// </summary>
    public class OutlookSyncAgent : IOutlookSyncAgent
    {
        private readonly IOutlookAppointmentFactory appointmentFactory;
        private readonly IOutlookRibbon ribbon;
        private readonly ILogger logger;
        private readonly DispatcherTimer timer;

        public OutlookSyncAgent(IOutlookAppointmentFactory appointmentFactory, IOutlookRibbon ribbon, ILogger logger)
        {
            this.appointmentFactory = appointmentFactory;
            this.ribbon = ribbon;
            this.logger = logger;
            // A DispatcherTimer raises Tick on the dispatcher of the thread that created it, so
            // the ribbon is updated on that thread.
            timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            timer.Tick += (s, e) => SyncNow();
        }

        public void StartButtonStateSync()
        {
            timer.Start();
        }

        public void StopButtonStateSync()
        {
            timer.Stop();
        }

        public void SyncNow()
        {
            try
            {
                // The using disposes the wrapper after the update, and a null from Create causes
                // no error here because using skips disposing null.
                using (var appointment = appointmentFactory.Create())
                {
                    if (appointment != null && appointment.HasAppointment)
                    {
                        ribbon.UpdateAppointmentRibbon(new AppointmentStateInfo(appointment, null), false);
                    }
                }
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so a failing sync does not escape the
                // Tick handler, and the next tick tries again.
                logger.Log("Ribbon state sync failed", exception);
            }
        }

        public void Dispose()
        {
            timer.Stop();
        }
    }
}
