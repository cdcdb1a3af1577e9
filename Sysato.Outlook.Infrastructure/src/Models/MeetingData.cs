using System;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Models
{
    /// <summary>
    /// The meeting as the service receives it; also stored as JSON on the appointment.
    /// IsPersonalUrlBased holds "True" or "False".
    /// </summary>
    public class MeetingData
    {
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string[] Participants { get; set; }
        public string UserEmail { get; set; }
        public string IsPersonalUrlBased { get; set; }
        public string TemporaryViewerCode { get; set; }
        public bool ExcludeAudio { get; set; }
        public string[] ConferenceRegions { get; set; }
        public RecurrenceState RecurrenceState { get; set; }
        public RecurrenceData RecurrenceData { get; set; }
        /// <summary>
        /// Set for an occurrence or exception of a series only.
        /// </summary>
        public DateTime? ExceptionOriginalDate { get; set; }
    }
}
