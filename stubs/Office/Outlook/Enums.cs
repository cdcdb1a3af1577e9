// Stand-in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook): the enumerations
// the add-in uses, with Outlook's numeric values.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    public enum OlItemType
    {
        olAppointmentItem = 1
    }

    public enum OlDefaultFolders
    {
        olFolderCalendar = 9
    }

    public enum OlMeetingStatus
    {
        olNonMeeting = 0,
        olMeeting = 1,
        olMeetingReceived = 3,
        olMeetingCanceled = 5,
        olMeetingReceivedAndCanceled = 7
    }

    public enum OlRecurrenceState
    {
        olApptNotRecurring = 0,
        olApptMaster = 1,
        olApptOccurrence = 2,
        olApptException = 3
    }

    public enum OlRecurrenceType
    {
        olRecursDaily = 0,
        olRecursWeekly = 1,
        olRecursMonthly = 2,
        olRecursMonthNth = 3,
        olRecursYearly = 5,
        olRecursYearNth = 6
    }

    [Flags]
    public enum OlDaysOfWeek
    {
        olSunday = 1,
        olMonday = 2,
        olTuesday = 4,
        olWednesday = 8,
        olThursday = 16,
        olFriday = 32,
        olSaturday = 64
    }

    /// <summary>
    /// Outlook also defines public folder, agent and organization entry types (2 to 4) and an
    /// "other" type (40), which this stub leaves out. Those values can still be cast but have no
    /// names here.
    /// </summary>
    public enum OlAddressEntryUserType
    {
        olExchangeUserAddressEntry = 0,
        olExchangeDistributionListAddressEntry = 1,
        olExchangeRemoteUserAddressEntry = 5,
        olOutlookContactAddressEntry = 10,
        olOutlookDistributionListAddressEntry = 11,
        olLdapAddressEntry = 20,
        olSmtpAddressEntry = 30
    }

    public enum OlSaveAsType
    {
        olMSG = 3
    }

    public enum OlUserPropertyType
    {
        olText = 1
    }

    public enum OlAttachmentType
    {
        olByValue = 1
    }
}
