/*
 * Holds snapshots of appointments and sends each one to the sender after a one-second wait, either
 * as a cancellation or as an update. Each call stores its snapshot in a dictionary under a new
 * Guid and starts a pool task. After the wait, that task takes the snapshot out under the shared
 * lock and sends it. ClearBuffer empties the dictionary, so any send whose wait has not ended yet
 * finds no entry and does nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;

namespace Sysato.Logic
{
    public class SysaToEventBuffer : ISysaToEventBuffer
    {
        /// <summary>
        /// Milliseconds that each pending send waits before it looks up its snapshot.
        /// </summary>
        private const int SendDelay = 1000;

        private readonly ISysaToSender sysaToSender;
        /// <summary>
        /// Pending snapshots keyed by a Guid made per call. It is read and changed only inside lock
        /// (sync), because buffering, clearing and the delayed tasks run on different threads.
        /// </summary>
        private readonly Dictionary<Guid, IAppointmentData> preparedAppointmentDataDictionary;
        private readonly object sync = new object();

        public SysaToEventBuffer(ISysaToSender sysaToSender)
        {
            this.preparedAppointmentDataDictionary = new Dictionary<Guid, IAppointmentData>();
            this.sysaToSender = sysaToSender;
        }

        public Task BufferEventForDelayedSending(IAppointmentData appointment, MeetingType meetingType)
        {
            // A fresh key per call means two calls for the same appointment make two entries and
            // two sends, not one merged send.
            Guid appointmentGuid = Guid.NewGuid();

            lock (this.sync)
            {
                // The snapshot is taken now, so later edits to the appointment during the wait are
                // not sent.
                this.preparedAppointmentDataDictionary[appointmentGuid] = new AppointmentSnapshotData(appointment);
            }

            return this.SendCurrentMeetingDelayed(appointmentGuid, meetingType);
        }

        public void ClearBuffer()
        {
            lock (this.sync)
            {
                this.preparedAppointmentDataDictionary.Clear();
            }
        }

        private Task SendCurrentMeetingDelayed(Guid appointmentGuid, MeetingType meetingType)
        {
            return Task.Run(
                async () =>
                    {
                        // The wait blocks a thread-pool thread for the full delay instead of
                        // yielding it.
                        Thread.Sleep(SendDelay);

                        IAppointmentData appointmentToProcess;

                        lock (this.sync)
                        {
                            // A missing key means ClearBuffer ran during the wait; the task then
                            // completes without sending.
                            if (!this.preparedAppointmentDataDictionary.ContainsKey(appointmentGuid))
                            {
                                return;
                            }

                            appointmentToProcess = this.preparedAppointmentDataDictionary[appointmentGuid];
                            // Removing the entry inside the same lock as the lookup means each
                            // snapshot is handed to the sender at most once.
                            this.preparedAppointmentDataDictionary.Remove(appointmentGuid);
                        }

                        // Only MeetingCancellation is routed differently; every other meeting type is sent as
                        // an update. The returned task ends when the sending has ended, with its error.
                        if (meetingType == MeetingType.MeetingCancellation)
                        {
                            await sysaToSender.CancelMeeting(appointmentToProcess);
                            return;
                        }

                        await sysaToSender.SendUpdate(appointmentToProcess);
                    });
        }
    }
}
