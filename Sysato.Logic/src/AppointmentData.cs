/*
 * Wraps one Outlook appointment and answers questions about it for the meeting logic. Subject,
 * meeting type and recurrence values are copied when the object is built. Entry id and start and
 * end times are read from the appointment on first access. Most other values are read from the
 * appointment on every access. Several flags derive from these values: IsSentSysaToMeeting depends
 * on MeetingId parsing, and IsEditedMeeting checks the entry id against the shared set in
 * AppointmentStateManager.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Logic
{
    public class AppointmentData : IAppointmentData, IAppointmentStateInfo
    {
        /// <summary>
        /// Every live read and every write of stored meeting values goes through this appointment.
        /// </summary>
        private readonly IOutlookAppointment currentAppointment;

        public AppointmentData(IOutlookAppointment appointment)
        {
            if (appointment == null)
            {
                throw new ArgumentNullException("appointment");
            }

            currentAppointment = appointment;

            // Each Lazy captures the appointment, so the entry id and times are read from Outlook
            // only on first access and then kept, even if the appointment changes later.
            entryId = new Lazy<string>(() => appointment.EntryId);
            startTimeUtc = new Lazy<DateTime>(() => appointment.StartUtc);
            endTimeUtc = new Lazy<DateTime>(() => appointment.EndUtc);

            // These five values are copies taken now, so later edits to the appointment are not
            // seen through these properties.
            Subject = appointment.Subject;
            MeetingType = appointment.MeetingStatus;

            RecurrenceState = appointment.RecurrenceState;
            RecurrencePattern = appointment.RecurrencePattern;
            RecurrenceEndUtc = appointment.RecurrenceEndUtc;

        }

        private Lazy<string> entryId;
        public string EntryId
        {
            get
            {
                return entryId.Value;
            }
            set
            {
                // A set replaces the Lazy with one that returns the given value, so the
                // appointment's own entry id is no longer read, and the value is not written back
                // to the appointment.
                entryId = new Lazy<string>(() => value);
            }
        }

        private Lazy<DateTime> startTimeUtc;
        public DateTime StartTimeUtc
        {
            get
            {
                return startTimeUtc.Value;
            }
            set
            {
                // Same as EntryId: the set value replaces the one from the appointment for this
                // object only, and it feeds IsEnableToStartMeeting.
                startTimeUtc = new Lazy<DateTime>(() => value);
            }
        }

        private Lazy<DateTime> endTimeUtc;
        public DateTime EndTimeUtc
        {
            get
            {
                return endTimeUtc.Value;
            }
            set
            {
                // A set value here is what IsFutureMeeting and IsEnableToStartMeeting compare
                // against.
                endTimeUtc = new Lazy<DateTime>(() => value);
            }
        }

        public RecurrenceState RecurrenceState { get; private set; }

        public int RecurrenceEndExtraHours
        {
            get
            {
                return currentAppointment.RecurrenceEndExtraHours;
            }
        }

        public RecurrencePattern? RecurrencePattern { get; private set; }

        public DateTime? RecurrenceEndUtc { get; private set; }

        /// <summary>
        /// The not-modified values are fetched from the appointment on each read, not kept.
        /// </summary>
        public DateTime? NotModifiedEndUtc
        {
            get
            {
                return currentAppointment.GetNotModifiedEndUtc();
            }
        }

        public RecurrenceState? NotModifiedRecurrenceState
        {
            get
            {
                return currentAppointment.GetNotModifiedRecurrenceState();
            }
        }

        public bool NotModifiedIsSysaToMeeting
        {
            get
            {
                return currentAppointment.GetNotModifiedIsSysaToMeeting();
            }
        }

        public string Subject { get; set; }

        public MeetingType MeetingType { get; set; }

        public int? MeetingId
        {
            get
            {
                // A stored id that is missing or not a whole number gives null, which
                // IsSentSysaToMeeting treats as not yet sent.
                var id = currentAppointment.GetSysaToMeetingId();
                int result;
                if (int.TryParse(id, out result))
                {
                    return result;
                }
                
                return null;
            }
            set
            {
                // A null set does nothing, so it never clears an id that is already stored.
                if (value == null)
                {
                    return;
                }

                // Written in invariant form, so 1234 is stored as "1234" and parses back through
                // the getter.
                currentAppointment.SetSysaToMeetingId(value.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public string MailAddress
        {
            get
            {
                return currentAppointment.GetAppointmentMailAddress();
            }
        }

        public string SysaToMailAddress
        {
            get
            {
                return currentAppointment.CurrentUserSysatoMail;
            }
        }

        public IEnumerable<string> Recipients
        {
            get
            {
                // Uses the appointment's mail address as read at this moment.
                return currentAppointment.GetAllMeetingRecipients(MailAddress);
            }
        }

        public bool IsSysaToMeeting
        {
            get
            {
                return currentAppointment.IsSysaToMeeting;
            }
        }

        public bool IsSentSysaToMeeting
        {
            get
            {
                return MeetingId.HasValue;
            }
        }

        public string UserSettings
        {
            get
            {
                return currentAppointment.GetSysaToUserSettings();
            }
            set
            {
                currentAppointment.AddSysaToUserSettings(value);
            }
        }

        public bool IsSameMailAddress
        {
            get
            {
                return string.Equals(currentAppointment.OrganizerAddress, currentAppointment.CurrentUserAddress, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public bool IsSameUserCreatedAppointment
        {
            get
            {
                return string.Equals(currentAppointment.OrganizerSysatoEmail, currentAppointment.CurrentUserSysatoMail, StringComparison.InvariantCultureIgnoreCase);
            }
        }

        public bool IsFutureMeeting
        {
            get
            {
                return EndTimeUtc > DateTime.UtcNow;
            }
        }

        /// <summary>
        /// true if now in meeting time interval
        /// </summary>
        public bool IsEnableToStartMeeting
        {
            get
            {
                // The window opens one day before the start and closes at the end, with both
                // bounds exclusive. For example, with a start at 10:00 on day 2, this is true from
                // just after 10:00 on day 1 until the end time.
                return DateTime.UtcNow > StartTimeUtc.AddDays(-1) && DateTime.UtcNow < EndTimeUtc;
            }
        }

        public bool IsEditedMeeting
        {
            get
            {
                // True only while this entry id is in the process-wide set; it uses EntryId, which
                // may have been set on this object.
                return AppointmentStateManager.EditedAppointments.Contains(EntryId);
            }
        }

        public bool IsNewMeeting
        {
            get
            {
                // A null or empty address from the appointment counts as a new meeting.
                return string.IsNullOrEmpty(MailAddress);
            }
        }

        public MeetingData MeetingData
        {
            get
            {
                // Both meeting data properties fetch on each read and pass the current user's
                // Sysato mail.
                return currentAppointment.GetMeetingInformation(currentAppointment.CurrentUserSysatoMail);
            }
        }

        public MeetingData NotModifiedMeetingData
        {
            get
            {
                return currentAppointment.GetNotModifiedMeetingInformation(currentAppointment.CurrentUserSysatoMail);
            }
        }
    }
}
