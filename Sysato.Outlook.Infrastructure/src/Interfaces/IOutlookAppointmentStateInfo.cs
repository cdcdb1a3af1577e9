/*
 * Mostly read-only state of an Outlook appointment: the entry id, organizer and current-user
 * addresses, UTC start and end, meeting type and Sysato flags, plus methods to set the Sysato
 * meeting id and to remove Sysato info. It extends IDisposable, so whoever holds one should
 * dispose it when done.
 */
using Sysato.Outlook.Infrastructure.Enums;
using System;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IOutlookAppointmentStateInfo : IDisposable
    {
        bool HasAppointment { get; }
        string EntryId { get; }
        string BillingInformation { get; }
        string OrganizerAddress { get; }
        string OrganizerSysatoEmail { get; }
        string CurrentUserAddress { get; }
        string CurrentUserSysatoMail { get; }
        DateTime StartUtc { get; }
        DateTime EndUtc { get; }
        MeetingType MeetingStatus { get; set; }
        bool IsSysaToMeeting { get; }
        /// <summary>
        /// IsSentSysaToMeeting is narrower than IsSysaToMeeting: the meeting has also been sent.
        /// </summary>
        bool IsSentSysaToMeeting { get; }
        string GetSysaToMeetingId();
        void SetSysaToMeetingId(string meetingId);
        string GetAppointmentMailAddress();
        /// <summary>
        /// isFullRemove must be given; subject and location removal both default to true, so a
        /// caller passes false to keep either one.
        /// </summary>
        void RemoveSysaToInfo(bool isFullRemove, bool removeSubject = true, bool removeLocation = true);
    }
}
