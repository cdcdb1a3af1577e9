/*
 * Enumerates the features passed to IFeatureTracking.Track. Every member has an explicit number: 0
 * for FROM_METHOD_ARGUMENT, which is also default(Feature), 17 for the platform .NET version, and
 * an unbroken run from 3201 to 3232 for Outlook UI actions, sending, updating and cancelling
 * meetings, content generation and recurring meetings. Because the numbers are fixed, reordering
 * members leaves their values unchanged.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum Feature
    {
        //If method caller does not call it with enum call this
        FROM_METHOD_ARGUMENT = 0,

        //Platform
        PLATFORM_DOT_NET_VERSION = 17,

        //User Interface
        //Main
        UI_OUTLOOK_MAIN_SCHEDULE_MEETING = 3201,
        UI_OUTLOOK_MAIN_SCHEDULE_MEETING_SMALL = 3202,

        //NewItem Window
        UI_OUTLOOK_NEWITEM = 3203,

        //Calendar
        UI_OUTLOOK_CALENDAR_SCHEDULE_MEETING = 3204,
        UI_OUTLOOK_CALENDAR_SCHEDULE_MEETING_SMALL = 3205,
        UI_OUTLOOK_CALENDAR_CONTEXT_MENU_NEW_SYSATO_MEETING = 3206,

        //Appointment
        UI_OUTLOOK_APPOINTMENT_CONVERT_TO_SYSATO = 3207,
        UI_OUTLOOK_REMOVE_MEETING = 3208,
        UI_OUTLOOK_SYSATO_WEBSITE = 3209,
        UI_OUTLOOK_SYSATO_HELP = 3210,
        UI_OUTLOOK_LOGIN = 3211,
        UI_OUTLOOK_LOGOUT = 3212,
        UI_OUTLOOK_STARTMEETING_APPOINTMENT = 3213,
        UI_OUTLOOK_STARTMEETING_CONTEXT_MENU = 3214,
        UI_OUTLOOK_BUY = 3215,
        UI_OUTLOOK_NOT_BUY = 3216,
        /// <summary>
        /// This member carries the PLATFORM prefix but sits inside the UI run at 3217, so it is not
        /// grouped with PLATFORM_DOT_NET_VERSION at 17.
        /// </summary>
        PLATFORM_PRE_INSTALL_DOT_NET_VERSION = 3217,

        //SendMeeting/Created
        UI_OUTLOOK_SENDMEETING = 3218,
        //UpdateMeeting
        UI_OUTLOOK_UPDATEMEETING = 3219,
        //CancelMeeting
        UI_OUTLOOK_CANCELMEETING = 3220,

        //GenerateContent
        UI_OUTLOOK_GENERATECONTENT_WITHAUDIO = 3221,
        UI_OUTLOOK_GENERATECONTENT_WITHOUTAUDIO = 3222,

        //Recurrence
        UI_OUTLOOK_SEND_RECURRING_MEETING = 3223,
        UI_OUTLOOK_UPDATE_RECURRING_MEETING = 3224,
        UI_OUTLOOK_CANCEL_RECURRING_MEETING = 3225,
        UI_OUTLOOK_UPDATE_RECURRING_MEETING_OCCURRENCE = 3226,
        UI_OUTLOOK_CANCEL_RECURRING_MEETING_OCCURRENCE = 3227,

        UI_OUTLOOK_START_RECURRING_MEETING_APPOINTMENT = 3228,
        UI_OUTLOOK_START_RECURRING_MEETING_CONTEXT_MENU = 3229,

        UI_OUTLOOK_RECURRING_MEETING_CONVERT_TO_SYSATO = 3230,

        UI_OUTLOOK_SEE_PLANS = 3231,
        /// <summary>
        /// This is the highest value, so a member added after it would take 3233 to keep every
        /// value unique.
        /// </summary>
        UI_OUTLOOK_DO_NOT_SEE_PLANS = 3232

    }
}
