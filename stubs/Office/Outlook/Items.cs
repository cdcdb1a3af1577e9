// Stand-in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook): appointment and
// meeting items with their recurrence, attachments, user properties and property accessor, with
// only the members the add-in calls. Plain interfaces (no COM); an in-memory Outlook implements
// them. Collections are 1-based.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    // Raised before an item is written; setting Cancel keeps it from being saved.
    public delegate void ItemEvents_10_WriteEventHandler(ref bool Cancel);

    public interface AppointmentItem
    {
        event ItemEvents_10_WriteEventHandler Write;

        Application Application { get; }

        object Parent { get; }

        string EntryID { get; }

        string Subject { get; set; }

        string Location { get; set; }

        string BillingInformation { get; set; }

        string RequiredAttendees { get; set; }

        string OptionalAttendees { get; set; }

        DateTime Start { get; set; }

        DateTime End { get; set; }

        /// <summary>
        /// Outlook can also set StartUTC and EndUTC. In this stub both are read-only.
        /// </summary>
        DateTime StartUTC { get; }

        DateTime EndUTC { get; }

        OlMeetingStatus MeetingStatus { get; set; }

        OlRecurrenceState RecurrenceState { get; }

        Recipients Recipients { get; }

        Attachments Attachments { get; }

        UserProperties UserProperties { get; }

        PropertyAccessor PropertyAccessor { get; }

        Inspector GetInspector { get; }

        AddressEntry GetOrganizer();

        RecurrencePattern GetRecurrencePattern();

        void Display(object Modal = null);

        void Save();

        void SaveAs(string Path, object Type = null);
    }

    public interface MeetingItem
    {
        /// <summary>
        /// Outlook can set a meeting item's BillingInformation. This stub only reads it.
        /// </summary>
        string BillingInformation { get; }

        object GetAssociatedAppointment(bool AddToCalendar);
    }

    /// <summary>
    /// Outlook lets a recurrence pattern's properties be set. This stub makes only EndTime
    /// settable.
    /// </summary>
    public interface RecurrencePattern
    {
        OlRecurrenceType RecurrenceType { get; }

        DateTime PatternStartDate { get; }

        DateTime PatternEndDate { get; }

        bool NoEndDate { get; }

        DateTime StartTime { get; }

        DateTime EndTime { get; set; }

        int Duration { get; }

        int Interval { get; }

        OlDaysOfWeek DayOfWeekMask { get; }

        int DayOfMonth { get; }

        int Instance { get; }

        int MonthOfYear { get; }

        Exceptions Exceptions { get; }
    }

    public interface Exceptions
    {
        int Count { get; }

        Exception this[object Index] { get; }
    }

    public interface Exception
    {
        AppointmentItem AppointmentItem { get; }

        bool Deleted { get; }

        DateTime OriginalDate { get; }
    }

    public interface Attachments
    {
        int Count { get; }

        Attachment this[object Index] { get; }

        Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null);
    }

    public interface Attachment
    {
        string FileName { get; }

        OlAttachmentType Type { get; }

        void SaveAsFile(string Path);
    }

    public interface UserProperties
    {
        UserProperty this[object Index] { get; }

        UserProperty Add(string Name, OlUserPropertyType Type, object AddToFolderFields = null, object DisplayFormat = null);
    }

    public interface UserProperty
    {
        object Value { get; set; }

        void Delete();
    }

    public interface PropertyAccessor
    {
        object GetProperty(string SchemaName);

        void SetProperty(string SchemaName, object Value);
    }
}
