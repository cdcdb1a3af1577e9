/*
 * Extends IOutlookAppointmentStateInfo with the recurrence, subject, organizer, user and meeting
 * data of one Outlook appointment, and lets callers edit its Word body through a Document. Several
 * members come as SetNotModified and GetNotModified pairs, covering the end time, recurrence
 * state, Sysato flag and meeting data. Appointment exposes the same item as IAppointmentData for
 * the sender and validator logic, and Validate returns a MeetingValidatorMessage.
 */
using Sysato.Outlook.Infrastructure.Enums;
using System;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;
using Microsoft.Office.Interop.Word;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IOutlookAppointment : IOutlookAppointmentStateInfo
    {
        RecurrenceState RecurrenceState { get; }
        RecurrencePattern? RecurrencePattern { get; }
        DateTime? RecurrenceEndUtc { get; }
        string Subject { get; }
        string OrganizerName { get; }
        string CurrentUserName { get; }
        IAppointmentData Appointment { get; }
        bool IsEditedMeeting { get; }
        bool IsBeingDeleted { get; set; }
        string GetSysaToUserSettings();
        void AddSysaToUserSettings(string value);
        System.Collections.Generic.IEnumerable<string> GetAllMeetingRecipients(string mailAddress);
        /// <summary>
        /// userMail defaults to an empty string; GetNotModifiedMeetingInformation takes the same
        /// optional argument.
        /// </summary>
        MeetingData GetMeetingInformation(string userMail = "");
        MeetingData GetNotModifiedMeetingInformation(string userMail = "");
        void SetNotModifiedSysaToMeeting();
        void AddSysaToInfo(MeetingData meeting, string location);
        void UpdateSysaToInvitation(Document document, string invitationText);
        /// <summary>
        /// The Try prefix and bool return report whether an invitation was removed, so callers
        /// check the result rather than expect a throw.
        /// </summary>
        bool TryRemoveSysaToInvitation(Document document);
        void SetNotModifiedEndUtc();
        DateTime? GetNotModifiedEndUtc();
        void SetNotModifiedRecurrenceState();
        RecurrenceState? GetNotModifiedRecurrenceState();
        void SetNotModifiedIsSysaToMeeting();
        bool GetNotModifiedIsSysaToMeeting();
        MeetingValidatorMessage Validate();
        void DeleteExceptions();
        int RecurrenceEndExtraHours { get; }
        void Save();
    }
}
