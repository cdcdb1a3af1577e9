/*
 * Answers state questions for an appointment from an Outlook state object and can defer three of
 * them to another instance of this class. The sent, same-user-created and new flags are computed
 * on first read and then cached. When a source instance is given, they are taken from that source;
 * otherwise they come from the Outlook state. The remaining flags are read live on each access.
 * Update swaps in new Outlook state and clears the three caches, so their next reads recompute.
 */
using System;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;

namespace Sysato.Logic
{
    public class AppointmentStateInfo: IAppointmentStateInfo
    {
        /// <summary>
        /// Not readonly because Update replaces it.
        /// </summary>
        private Outlook.Infrastructure.Interfaces.IOutlookAppointmentStateInfo outlookAppointmentStateInfo;
        /// <summary>
        /// When set, the three cached flags come from this source and not from the Outlook state.
        /// The source itself is never replaced.
        /// </summary>
        private readonly AppointmentStateInfo sourceAppointmentStateInfo;

        private readonly Cached<bool> isSentSysaToMeeting;
        private readonly Cached<bool> isSameUserCreatedAppointment;
        private readonly Cached<bool> isNewMeeting;

        public AppointmentStateInfo(Outlook.Infrastructure.Interfaces.IOutlookAppointmentStateInfo outlookAppointmentStateInfo, AppointmentStateInfo sourceAppointmentStateInfo)
        {
            this.outlookAppointmentStateInfo = outlookAppointmentStateInfo;
            this.sourceAppointmentStateInfo = sourceAppointmentStateInfo;

            // The lambdas read the fields when they run, so after Update they use the new Outlook
            // state.
            isSentSysaToMeeting = new Cached<bool>(() =>
                this.sourceAppointmentStateInfo != null ?
                    this.sourceAppointmentStateInfo.IsSentSysaToMeeting : this.outlookAppointmentStateInfo.IsSentSysaToMeeting);

            isSameUserCreatedAppointment = new Cached<bool>(() =>
                this.sourceAppointmentStateInfo != null ?
                    this.sourceAppointmentStateInfo.IsSameUserCreatedAppointment : GetIsSameUserCreatedAppointment());

            isNewMeeting = new Cached<bool>(() =>
                this.sourceAppointmentStateInfo != null ?
                    this.sourceAppointmentStateInfo.IsNewMeeting : string.IsNullOrEmpty(this.outlookAppointmentStateInfo.GetAppointmentMailAddress()));
        }

        public Outlook.Infrastructure.Enums.MeetingType MeetingType
        {
            get
            {
                return outlookAppointmentStateInfo.MeetingStatus;
            }
            set
            {
                // Writes straight through to the Outlook state.
                outlookAppointmentStateInfo.MeetingStatus = value;
            }
        }

        public bool IsSysaToMeeting
        {
            get
            {
                return outlookAppointmentStateInfo.IsSysaToMeeting;
            }
        }

        public bool IsSentSysaToMeeting
        {
            get
            {
                return isSentSysaToMeeting.Value;
            }
        }

        public bool IsSameMailAddress
        {
            get
            {
                return string.Equals(outlookAppointmentStateInfo.OrganizerAddress, outlookAppointmentStateInfo.CurrentUserAddress, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public bool IsSameUserCreatedAppointment
        {
            get
            {
                return isSameUserCreatedAppointment.Value;
            }
        }

        public bool IsFutureMeeting
        {
            get
            {
                // Read live, not cached, so the answer moves with the clock.
                return outlookAppointmentStateInfo.EndUtc > DateTime.UtcNow;
            }
        }

        /// <summary>
        /// true if now in meeting time interval
        /// </summary>
        public bool IsEnableToStartMeeting
        {
            get
            {
                // The window opens one day before the start and stays open until the end, with
                // both bounds exclusive.
                return DateTime.UtcNow > outlookAppointmentStateInfo.StartUtc.AddDays(-1) && DateTime.UtcNow < outlookAppointmentStateInfo.EndUtc;
            }
        }

        public bool IsEditedMeeting
        {
            get
            {
                return AppointmentStateManager.EditedAppointments.Contains(outlookAppointmentStateInfo.EntryId);
            }
        }

        public bool IsNewMeeting
        {
            get
            {
                return isNewMeeting.Value;
            }
        }

        public void Update(Outlook.Infrastructure.Interfaces.IOutlookAppointmentStateInfo appointmentState)
        {
            // The caches must be cleared after the swap, or the three flags would keep answers
            // from the previous state. With a source set, recomputing re-reads the source.
            outlookAppointmentStateInfo = appointmentState;

            this.isSentSysaToMeeting.Clear();
            this.isSameUserCreatedAppointment.Clear();
            this.isNewMeeting.Clear();
        }

        /// <summary>
        /// Case-insensitive compare; it is used only when no source instance is given.
        /// </summary>
        private bool GetIsSameUserCreatedAppointment()
        {
            return string.Equals(outlookAppointmentStateInfo.OrganizerSysatoEmail, outlookAppointmentStateInfo.CurrentUserSysatoMail, StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
