/*
 * Reads every member of the given appointment once in the constructor and stores it in a plain
 * auto-property, so a live source such as AppointmentData does all its Outlook reads at
 * construction. Properties with public setters can be changed afterwards, and such changes stay in
 * the snapshot and never reach the source appointment. Derived flags are stored as copied values
 * and are not recomputed from the other properties.
 */
using System;
using System.Collections.Generic;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Logic
{
    /// <summary>
    /// Copies every value from another appointment once, so later reads do not touch Outlook and do
    /// not change over time.
    /// </summary>
    public class AppointmentSnapshotData : IAppointmentData, IAppointmentStateInfo
    {
        /// <summary>
        /// There is no null check, so a null appointment throws a NullReferenceException on the
        /// first read.
        /// </summary>
        public AppointmentSnapshotData(IAppointmentData appointment)
        {
            // When the source is AppointmentData, this read parses the stored id, and null means
            // none was stored or it was not a whole number.
            this.MeetingId = appointment.MeetingId;
            this.EntryId = appointment.EntryId;
            this.StartTimeUtc = appointment.StartTimeUtc;
            this.EndTimeUtc = appointment.EndTimeUtc;
            
            this.RecurrencePattern = appointment.RecurrencePattern;
            this.RecurrenceEndUtc = appointment.RecurrenceEndUtc;

            this.Subject = appointment.Subject;
            this.MeetingType = appointment.MeetingType;
            this.MailAddress = appointment.MailAddress;
            this.SysaToMailAddress = appointment.SysaToMailAddress;
            // Recipients is copied as the same enumerable reference, so a lazily built sequence
            // from the source is still evaluated when enumerated.
            this.Recipients = appointment.Recipients;
            this.IsSysaToMeeting = appointment.IsSysaToMeeting;
            // Copied on its own rather than derived from MeetingId, so setting MeetingId later
            // leaves this flag at its copied value.
            this.IsSentSysaToMeeting = appointment.IsSentSysaToMeeting;
            this.UserSettings = appointment.UserSettings;
            this.IsSameMailAddress = appointment.IsSameMailAddress;
            this.IsSameUserCreatedAppointment = appointment.IsSameUserCreatedAppointment;
            // Time-based flags are frozen at copy time and do not change as the clock moves past
            // the meeting.
            this.IsFutureMeeting = appointment.IsFutureMeeting;
            this.IsEnableToStartMeeting = appointment.IsEnableToStartMeeting;
            this.IsEditedMeeting = appointment.IsEditedMeeting;
            this.IsNewMeeting = appointment.IsNewMeeting;
            this.MeetingData = appointment.MeetingData;
            this.NotModifiedMeetingData = appointment.NotModifiedMeetingData;

            this.RecurrenceState = appointment.RecurrenceState;
            this.NotModifiedEndUtc = appointment.NotModifiedEndUtc;
            this.RecurrenceEndExtraHours = appointment.RecurrenceEndExtraHours;

            this.NotModifiedRecurrenceState = appointment.NotModifiedRecurrenceState;
            this.NotModifiedIsSysaToMeeting = appointment.NotModifiedIsSysaToMeeting;
        }

        /// <summary>
        /// Unlike AppointmentData, setting null here does store null, and nothing is written back
        /// to Outlook.
        /// </summary>
        public int? MeetingId { get; set; }
        
        public string EntryId { get; set; }
        
        /// <summary>
        /// Changing either time later leaves IsFutureMeeting and IsEnableToStartMeeting at the
        /// values copied in the constructor.
        /// </summary>
        public DateTime StartTimeUtc { get; set; }
        
        public DateTime EndTimeUtc { get; set; }

        public Outlook.Infrastructure.Enums.RecurrenceState RecurrenceState { get; private set; }

        public Outlook.Infrastructure.Enums.RecurrencePattern? RecurrencePattern { get; private set; }

        public DateTime? RecurrenceEndUtc { get; private set; }

        public DateTime? NotModifiedEndUtc { get; private set; }

        public int RecurrenceEndExtraHours { get; private set; }

        public Outlook.Infrastructure.Enums.RecurrenceState? NotModifiedRecurrenceState { get; private set; }

        public bool NotModifiedIsSysaToMeeting { get; private set; }
        /// <summary>
        /// Subject and MeetingType are settable, but changes here only affect the snapshot.
        /// </summary>
        public string Subject { get; set; }

        public Outlook.Infrastructure.Enums.MeetingType MeetingType { get; set; }

        public string MailAddress { get; private set; }

        public string SysaToMailAddress { get; private set; }

        public IEnumerable<string> Recipients { get; private set; }

        public bool IsSysaToMeeting { get; private set; }

        public bool IsSentSysaToMeeting { get; private set; }

        /// <summary>
        /// AppointmentData sends a set value to the appointment through AddSysaToUserSettings,
        /// while this setter only replaces the stored string.
        /// </summary>
        public string UserSettings { get; set; }

        public bool IsSameMailAddress { get; private set; }

        public bool IsSameUserCreatedAppointment { get; private set; }

        public bool IsFutureMeeting { get; private set; }

        public bool IsEnableToStartMeeting { get; private set; }

        public bool IsEditedMeeting { get; private set; }

        public bool IsNewMeeting { get; private set; }

        /// <summary>
        /// Both meeting data values come from the source at copy time, taken with the current
        /// user's mail address that the source passes in.
        /// </summary>
        public MeetingData MeetingData { get; private set; }

        public MeetingData NotModifiedMeetingData { get; private set; }
    }
}
