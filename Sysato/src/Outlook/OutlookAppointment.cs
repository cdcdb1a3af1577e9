/*
 * Wraps one Outlook appointment item so that meeting data kept in its user properties can be
 * written, read back and checked, and so that recurrence values can be given in UTC. The
 * constructor reads the original occurrence date once; CreateRecurrenceData later shifts that date
 * by the same day difference it applies to the pattern. Recurrence end, pattern and master start
 * are read from the live COM item on each access. COM objects obtained here are wrapped in
 * RcwWrapper or passed to ComObjects.Release. When IsCachedMode is false, writes to user
 * properties are followed by SaveAs to a .msg file in the temp folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Sysato.Logic;
using Sysato.Outlook.Extensions;
using Sysato.Outlook.Infrastructure;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Common.Helpers;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Extensions;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Wrappers;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Interfaces.Validation;
using Sysato.Outlook.Infrastructure.Models;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Prism.Logging;
using Newtonsoft.Json;
using Microsoft.Office.Interop.Word;
using Category = Microsoft.Practices.Prism.Logging.Category;
using Exception = System.Exception;
using Marshal = System.Runtime.InteropServices.Marshal;
using RecurrencePattern = Sysato.Outlook.Infrastructure.Enums.RecurrencePattern;

namespace Sysato.Outlook
{
    /// <summary>
    /// Item access, the user, IsCachedMode, Id and the Get/SetUserProperty helpers are inherited
    /// from OutlookAppointmentStateInfo; this class adds recurrence maths, recipient lookup,
    /// invitation editing and snapshot properties.
    /// </summary>
    public class OutlookAppointment : OutlookAppointmentStateInfo, IOutlookAppointment
    {
        /// <summary>
        /// User-property name for the raw settings string, written by AddSysaToUserSettings and
        /// read by GetSysaToUserSettings.
        /// </summary>
        private const string JmSettingsKey = "jmUserSeetings";

        /// <summary>
        /// Stores an exception's original occurrence date, so later instances parse it instead of
        /// searching the exception list again.
        /// </summary>
        private const string JmOriginalDateKey = "OriginalDate";

        /// <summary>
        /// Snapshot keys: each SetNotModified* method writes one of these and the matching Get
        /// method reads it back; values are stored as strings and parsed on read.
        /// </summary>
        private const string JmNotModifiedEndKey = "NotModifiedEnd";
        private const string JmNotModifiedStateKey = "NotModifiedState";
        private const string JmNotModifiedIsSysaToMeetingKey = "IsSysaToMeeting";

        private readonly ILogger logger;
        /// <summary>
        /// Set once in the constructor and never refreshed; null for non-recurring and master
        /// items, when no matching exception is found, or when the lookup fails.
        /// </summary>
        private readonly DateTime? originalDate;
        private readonly IAppointmentValidator validator;

        public OutlookAppointment(
            ILogger logger,
            AppointmentItem appointmentItem,
            ISysaToUser user,
            IAppointmentValidator validator) : base(appointmentItem, user)
        {
            this.logger = logger;
            // Must run after logger is assigned, because GetOriginalDateProperty logs any failure
            // through it.
            originalDate = GetOriginalDateProperty();
            this.validator = validator;
        }

        /// <summary>
        /// Read from the COM item on every access, so it follows edits made after construction.
        /// </summary>
        public RecurrenceState RecurrenceState =>  AppointmentItem.RecurrenceState.ToSysaToRecurrenceState();

        public RecurrencePattern? RecurrencePattern
        {
            get
            {
                if (RecurrenceState == RecurrenceState.NotRecurring)
                {
                    return null;
                }

                // Only reached for masters, occurrences and exceptions; the wrapper releases the
                // pattern object when the block ends.
                using (var item = RcwWrapper.Create(AppointmentItem.GetRecurrencePattern()))
                {
                    return item.Value?.RecurrenceType.ToSysaToRecurrencePattern();
                }
            }
        }

        /// <summary>
        /// Gives the later of the pattern's computed end and the last non-deleted exception's end,
        /// plus RecurrenceEndExtraHours. For example, a pattern ending at 10:00 UTC with a last
        /// exception ending at 12:00 UTC gives 12:00 + 6 h = 18:00 UTC. It gives null for
        /// non-recurring items and for patterns with no end date.
        /// </summary>
        public DateTime? RecurrenceEndUtc
        {
            get
            {
                if (RecurrenceState == RecurrenceState.NotRecurring)
                {
                    return null;
                }

                using (var item = RcwWrapper.Create(AppointmentItem.GetRecurrencePattern()))
                {
                    var recurrencePattern = item.Value;

                    if (recurrencePattern.NoEndDate)
                    {
                        return null;
                    }

                    using (var exceptions = RcwWrapper.Create(recurrencePattern.Exceptions))
                    {
                        // Picks the last exception in collection order whose Deleted flag is
                        // false; deleted exceptions never affect the end. It is null when no such
                        // exception exists.
                        using (var lastException = new ExceptionWrapperCollection(exceptions.Value).LastOrDefault(e => !e.Value.Deleted))
                        {
                            var patternEndDate = recurrencePattern.PatternEndDate;
                            var startTime = recurrencePattern.StartTime;
                            var duration = recurrencePattern.Duration;
                            // The DateTime built here has no Kind, so DateTimeOffset treats it as
                            // local time and gives the local UTC offset at midnight of the
                            // pattern's start day, not of its end day.
                            var patternDayUtcDiff = new DateTimeOffset(new DateTime(recurrencePattern.PatternStartDate.Year, recurrencePattern.PatternStartDate.Month, recurrencePattern.PatternStartDate.Day)).Offset;
                            var patternEndTime = MeetingUtils.CalculateRecurrencePatternEndTimeUtc(patternEndDate, startTime, duration, patternDayUtcDiff);

                            if (lastException == null)
                            {
                                return patternEndTime.AddHours(RecurrenceEndExtraHours);
                            }

                            var lastExceptionValue = lastException.Value;

                            // When this item is being deleted and it is that last exception (same
                            // original date), the exception is ignored and only the pattern end
                            // counts. GetOriginalDateProperty may first store the date and save
                            // the item.
                            if (IsBeingDeleted)
                            {
                                var originalDate = GetOriginalDateProperty();
                                if (originalDate == lastExceptionValue.OriginalDate)
                                {
                                    return patternEndTime.AddHours(RecurrenceEndExtraHours);
                                }
                            }

                            DateTime lastExceptionUtcEnd;
            
                            // Reading the exception's appointment can throw a COMException; the
                            // end of this item is then used instead.
                            try
                            {
                                using (var appointmentItem = RcwWrapper.Create(lastExceptionValue.AppointmentItem))
                                {
                                    lastExceptionUtcEnd = appointmentItem.Value.EndUTC;
                                }
                            }
                            catch (COMException)
                            {
                                lastExceptionUtcEnd = EndUtc;
                            }
               
                            var recurrencyEndTimeUtc = patternEndTime > lastExceptionUtcEnd ? patternEndTime : lastExceptionUtcEnd;

                            return recurrencyEndTimeUtc.AddHours(RecurrenceEndExtraHours);
                        }
                    }
                }
            }
        }

        public string Subject => AppointmentItem.Subject;

        public string OrganizerName => Organizer.Value.Name;

        public string CurrentUserName => User.UserName;

        /// <summary>
        /// A new AppointmentData is built on every access, so IsEditedMeeting and Validate each
        /// work on a fresh instance.
        /// </summary>
        public IAppointmentData Appointment => new AppointmentData(this);

        public bool IsEditedMeeting => Appointment.IsEditedMeeting;

        /// <summary>
        /// Local start time of the series' first instance, in UTC. For an occurrence or an
        /// exception the master's Start is used; for a master its own Start; a non-recurring item
        /// returns StartUTC at once. The time of day is then put on the pattern's start date and
        /// converted. For example, 23:30 local at UTC-5 on day D becomes 04:30 UTC on day D+1. The
        /// date can therefore differ from PatternStartDate, and CreateRecurrenceData detects that
        /// difference.
        /// </summary>
        private DateTime MasterStartTimeUtc
        {
            get
            {
                var retVal = AppointmentItem.StartUTC;
                if (AppointmentItem.RecurrenceState == OlRecurrenceState.olApptException
                    || AppointmentItem.RecurrenceState == OlRecurrenceState.olApptOccurrence)
                {
                    using (var currentAppointmentItem = new MasterAppointmentItemWrapper(AppointmentItem))
                    {
                        retVal = currentAppointmentItem.Value.Start;
                    }
                }
                else if (AppointmentItem.RecurrenceState == OlRecurrenceState.olApptMaster)
                {
                    retVal = AppointmentItem.Start;
                }

                if (AppointmentItem.RecurrenceState == OlRecurrenceState.olApptNotRecurring)
                {
                    return retVal;
                }

                using (var recurrencePattern = RcwWrapper.Create(AppointmentItem.GetRecurrencePattern()))
                {
                    var recPatternStartDate = recurrencePattern.Value.PatternStartDate;
                    // The new DateTime keeps the source Kind, so ToUniversalTime treats it as
                    // local unless that Kind is Utc.
                    retVal = new DateTime(recPatternStartDate.Year, recPatternStartDate.Month, recPatternStartDate.Day, retVal.Hour, retVal.Minute, retVal.Second, retVal.Kind).ToUniversalTime();
                }

                return retVal;
            }
        }

        /// <summary>
        /// Set by callers before reading RecurrenceEndUtc, so that an exception being removed is
        /// left out of the end calculation.
        /// </summary>
        public bool IsBeingDeleted { get; set; }

        /// <summary>
        /// Skips base disposal when there is no item to release.
        /// </summary>
        public override void Dispose()
        {
            if (AppointmentItem == null)
            {
                return;
            }

            base.Dispose();
        }
  
        [TraceCall("Set meeting to join.me meeting")]
        [HandleException("Error Adding sysato data")]
        public virtual void AddSysaToInfo(MeetingData meeting, string location)
        {
            bool.TryParse(meeting.IsPersonalUrlBased, out bool isPersonalUrl);
            AppointmentItem.BillingInformation = SysaToKey;

            if (!(AppointmentItem.Location?.Contains(location) ?? false))
            {
                AppointmentItem.Location = string.IsNullOrEmpty(AppointmentItem.Location)
                    ? location
                    : $"{AppointmentItem.Location.TrimEnd()} - {location}";
            }
            SetUserProperty(JmMeetingKey, JsonConvert.SerializeObject(meeting));
            if (!IsCachedMode.Value)
            {
                try
                {
                    AppointmentItem.SaveAs($"{Path.GetTempPath()}/{Id}", OlSaveAsType.olMSG);
                }
                catch (COMException ex)
                {
                    logger.Log("Meeting cannot be saved in non cached mode! Meeting validation may failed.\n" + ex.ToString(), Category.Warn, Priority.None);
                }
            }
        }

        /// <summary>
        /// Replaces or adds the invitation block, bookmarked as "sysaToMeetingInvitation", in the
        /// item's Word body. Empty text throws even when document is null; a null document then
        /// does nothing. The text goes through a temp file that Word reads with InsertFile, and the
        /// file is deleted at the end. Neighbouring ranges are captured before the old block is
        /// removed, because they are the anchors for the new one. The block goes after the word
        /// before the old block, or at the end of the document when there is none.
        /// </summary>
        public void UpdateSysaToInvitation(Document document, string invitationText)
        {
            if (string.IsNullOrEmpty(invitationText))
            {
                throw new ArgumentException("Invitation cannot be empty.", nameof(invitationText));
            }

            if (document == null)
            {
                return;
            }

            // GetTempFileName already returns a full path and creates the empty file, so Combine
            // yields that same path.
            var tmpFilePath = Path.Combine(Path.GetTempPath(), Path.GetTempFileName());
            File.WriteAllText(tmpFilePath, invitationText);

            Range range;
            Range separator = null;
            var isInvitationThere = false;
            using (var bookmarks = RcwWrapper.Create(document.Bookmarks))
            {
                using (var bookmark = RcwWrapper.Create(bookmarks.Value.Get("sysaToMeetingInvitation", logger)))
                {
                    var jmInvitationBookmark = bookmark.Value;
                    if (jmInvitationBookmark != null)
                    {
                        isInvitationThere = true;
                        using (var jmRange = RcwWrapper.Create(jmInvitationBookmark.Range))
                        {
                            // With Count missing, Previous and Next move by one word: range is the
                            // word before the bookmark and separator the word after it.
                            object unit = WdUnits.wdWord;
                            object count = Type.Missing;
                            range = jmRange.Value.Previous(ref unit, ref count);

                            unit = WdUnits.wdWord;
                            count = Type.Missing;

                            separator = jmRange.Value.Next(ref unit, ref count);
                        }
                    }
                    else
                    {
                        // Without an existing block, the new text is anchored to the last word of
                        // the document.
                        range = document.Words.Last;
                    }
                }
            }

            // Runs after both neighbours are taken, so range and separator still point at text
            // outside the deleted block; its result is not checked.
            TryRemoveSysaToInvitation(document);

            if (isInvitationThere)
            {
                range.InsertParagraph();
            }
            else
            {
                range.InsertAfter("\r\n");
            }

            // "replace " is placeholder text; its word becomes the range into which the file is
            // inserted.
            range.InsertAfter("replace ");

            Range lastWord = null;
            using (var words = RcwWrapper.Create(range.Words))
            {
                var word = words.Value.Last;
                object previousUnit = WdUnits.wdWord;
                object previousCount = Type.Missing;
                // In the new-block case, the word before the last one is used, and the unused last
                // word is released at once.
                lastWord = isInvitationThere ? word : word.Previous(ref previousUnit, ref previousCount);

                if (!isInvitationThere)
                {
                    ComObjects.Release(word);
                }
            }
            object fileRange = Type.Missing;
            object confirmConversions = Type.Missing;
            object link = false;
            object attachment = false;
            lastWord.InsertFile(tmpFilePath, ref fileRange, ref confirmConversions, ref link, ref attachment);

            // A bookmark added with a missing range covers lastWord's range, which now holds the
            // inserted text.
            using (var bookmarks = RcwWrapper.Create(lastWord.Bookmarks))
            {
                var bs = bookmarks.Value;
                var name = "sysaToMeetingInvitation";
                object bookmarkRange = Type.Missing;
                using (var bm = RcwWrapper.Create(bs.Add(name, ref bookmarkRange)))
                {
                    using (var words = RcwWrapper.Create(document.Words))
                    {
                        using (var lastW = RcwWrapper.Create(words.Value.Last))
                        {
                            // Null-conditional chain: when separator is null (no earlier block)
                            // every value here is null, and separatorRange is only read in the
                            // existing-block case.
                            using (var separatorParagraph = RcwWrapper.Create(separator?.Paragraphs))
                            {
                                using (var lastParagraph = RcwWrapper.Create(separatorParagraph?.Value?.Last))
                                {
                                    using (var separatorRange = RcwWrapper.Create(lastParagraph?.Value?.Range))
                                    {
                                        var bookmark = bm.Value;
                                        // A collapsed bookmark is widened: up to the start of the
                                        // separator's last paragraph when replacing, or to the end
                                        // of the document's last word when adding. If the
                                        // separator range is missing, End is left as it is.
                                        if (bookmark.Start == bookmark.End)
                                        {
                                            bookmark.End = isInvitationThere ? separatorRange?.Value?.Start ?? bookmark.End : lastW.Value.End;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
      
            ComObjects.Release(lastWord);
            ComObjects.Release(range);
            if (separator != null)
            {
                ComObjects.Release(separator);
            }

            if (File.Exists(tmpFilePath))
            {
                File.Delete(tmpFilePath);
            }
        }

        /// <summary>
        /// Deletes the whole bookmarked range, since Delete with missing unit and count removes the
        /// range itself. It returns false for a null document or when any step throws; it returns
        /// true when no bookmark exists, because nothing was deleted and nothing failed.
        /// </summary>
        public bool TryRemoveSysaToInvitation(Document document)
        {
            if (document == null)
            {
                return false;
            }

            try
            {
                using (var bookmarks = RcwWrapper.Create(document.Bookmarks))
                {
                    using (var bookmark = RcwWrapper.Create(bookmarks.Value.Get("sysaToMeetingInvitation", logger)))
                    {
                        using (var range = RcwWrapper.Create(bookmark?.Value?.Range))
                        {
                            if (range != null)
                            {
                                var rangeValue = range.Value;
                                if (rangeValue != null)
                                {
                                    object unit = Type.Missing;
                                    object count = Type.Missing;
                                    rangeValue.Delete(ref unit, ref count);
                                }
                            }
                        }
                    }
                }
            }
            catch(Exception)
            {
                return false;
            }

            return true;
        }


        [HandleException("Create meeeting object", typeof(AppointmentException))]
        public virtual MeetingData GetMeetingInformation(string userMail = "")
        {
            MeetingData meetingData = GetJmMeetingUserProperty(userMail);
            if (meetingData == null)
            {
                return null;
            }

            meetingData.Name = AppointmentItem.Subject;
            meetingData.Start = AppointmentItem.Start.ToUniversalTime();
            meetingData.End = AppointmentItem.End.ToUniversalTime();
            var participants = GetAllMeetingRecipients(userMail).ToArray();
            meetingData.Participants = participants.Length > 0 ? participants : null;
            meetingData.RecurrenceState = AppointmentItem.RecurrenceState.ToSysaToRecurrenceState();

            // Recurrence data is built only for masters, occurrences and exceptions; otherwise
            // RecurrenceData stays as it was deserialized.
            if (meetingData.RecurrenceState != RecurrenceState.NotRecurring)
            {
                using (var recurrencePattern = RcwWrapper.Create(AppointmentItem.GetRecurrencePattern()))
                {
                    CreateRecurrenceData(meetingData, recurrencePattern.Value);
                }
            }

            return meetingData;
        }

        [HandleException("Ger unmodified meeeting object", typeof(AppointmentException))]
        public virtual MeetingData GetNotModifiedMeetingInformation(string userMail = "")
        {
            return GetJmMeetingUserProperty(userMail);
        }

        /// <summary>
        /// Returns an empty message for items that are not SysaTo meetings, have no meeting data,
        /// are cancellations, or pass ValidateAll; only a failed validation of a non-cancellation
        /// is returned to the caller.
        /// </summary>
        public MeetingValidatorMessage Validate()
        {
            var appointment = Appointment;
            if (appointment == null || !appointment.IsSysaToMeeting ||
                Appointment.MeetingData == null)
            {
                return new MeetingValidatorMessage();
            }

            var message = validator.ValidateAll(Appointment);
            if (MeetingStatus == MeetingType.MeetingCancellation ||
                message.Status == MeetingValidatorStatus.Successful)
            {
                return new MeetingValidatorMessage();
            }

            return message;
        }

        /// <summary>
        /// Moves the pattern's EndTime forward one second and then back, saving after each change
        /// in non-cached mode. The final EndTime equals the starting one; the effect depends on how
        /// Outlook treats an edited recurrence pattern.
        /// </summary>
        public void DeleteExceptions()
        {
            var tmpDate = AppointmentItem.GetRecurrencePattern().EndTime;
            AppointmentItem.GetRecurrencePattern().EndTime = tmpDate.AddSeconds(1);
            if (!IsCachedMode.Value)
            {
                AppointmentItem.SaveAs($"{Path.GetTempPath()}/{Id}", OlSaveAsType.olMSG);
            }

            AppointmentItem.GetRecurrencePattern().EndTime = tmpDate;
            if (!IsCachedMode.Value)
            {
                AppointmentItem.SaveAs($"{Path.GetTempPath()}/{Id}", OlSaveAsType.olMSG);
            }
        }

        /// <summary>
        /// Padding added to every non-null RecurrenceEndUtc result, whichever branch produced it.
        /// </summary>
        public int RecurrenceEndExtraHours => 6;

        public void Save()
        {
            if (AppointmentItem == null)
            {
                return;
            }

            AppointmentItem.Save();
        }

        /// <summary>
        /// utcDayDiff is the whole-day shift between the local pattern start date and the master's
        /// UTC start date, for example +1 when 23:30 local at UTC-5 falls on the next UTC day. The
        /// same shift moves the pattern start and end dates, the day-of-week mask, the day of the
        /// month and the exception's original date, so all of them describe UTC days.
        /// MasterStartTimeUtc is evaluated again for each use.
        /// </summary>
        private void CreateRecurrenceData(MeetingData meeting, Microsoft.Office.Interop.Outlook.RecurrencePattern recurrencePattern)
        {
            var pattern = recurrencePattern.RecurrenceType.ToSysaToRecurrencePattern();
            short utcDayDiff = 0;
            if (recurrencePattern.PatternStartDate.Date !=
                MasterStartTimeUtc.Date)
            {
                // Both operands are whole dates, so TotalDays is an integer and the short cast
                // loses nothing.
                utcDayDiff = (short) MasterStartTimeUtc.Date
                    .Subtract(recurrencePattern.PatternStartDate.Date).TotalDays;
            }

            // An interval below 1 (for example 0) is sent as 1.
            short interval = (short) Math.Max(recurrencePattern.Interval, 1);

            meeting.RecurrenceData = new RecurrenceData
            {
                Pattern = pattern,
                PatternStartDate = recurrencePattern.PatternStartDate.AddDays(utcDayDiff),
                PatternEndDate =
                    recurrencePattern.NoEndDate
                        ? (DateTime?) null
                        : recurrencePattern.PatternEndDate.AddDays(utcDayDiff),
                RecurrenceEndUtc = recurrencePattern.NoEndDate ? (DateTime?) null : RecurrenceEndUtc,
                Interval = interval,

                DayOfWeekMask = GetDayOfWeekMask(recurrencePattern, pattern, utcDayDiff),

                DayOfMonth = GetDayOfMonth(recurrencePattern, pattern, utcDayDiff),

                MonthlyInstanceOfWeek = GetMonthlyInstanceOfWeek(recurrencePattern, pattern),

                YearlyMonth = GetYearlyMonth(recurrencePattern, pattern)
            };

            meeting.ExceptionOriginalDate = originalDate?.AddDays(utcDayDiff);
        }

        /// <summary>
        /// A mask is produced only for patterns that name weekdays; other patterns get null. The
        /// UTC shift of the weekday bits is left to MeetingUtils.
        /// </summary>
        private static byte? GetDayOfWeekMask(Microsoft.Office.Interop.Outlook.RecurrencePattern recurrencePattern, RecurrencePattern pattern, short utcDayDiff)
        {
            switch (pattern)
            {
                case Infrastructure.Enums.RecurrencePattern.Weekly:
                case Infrastructure.Enums.RecurrencePattern.MonthlyNth:
                case Infrastructure.Enums.RecurrencePattern.YearlyNth:
                    //calculate correct day of the week mask based on UTC conversion.
                    return MeetingUtils.CalculateDayOfWeekMaskUtc((byte)recurrencePattern.DayOfWeekMask, utcDayDiff);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Only Monthly and Yearly patterns carry a day of the month; all others get null.
        /// </summary>
        private static byte? GetDayOfMonth(Microsoft.Office.Interop.Outlook.RecurrencePattern recurrencePattern, RecurrencePattern pattern, short utcDayDiff)
        {
            short dayOfMonth;

            if ((pattern == Infrastructure.Enums.RecurrencePattern.Monthly || pattern == Infrastructure.Enums.RecurrencePattern.Yearly))
            {
                dayOfMonth = (short)(recurrencePattern.DayOfMonth + utcDayDiff);
            }
            else
            {
                return null;
            }

            // A shift before day 1 wraps to 31. For example, DayOfMonth 1 with a difference of -1
            // gives 0, which becomes 31. A shift the other way past 31 wraps to 1.
            if (dayOfMonth <= 0)
            {
                dayOfMonth = 31;
            }
            else if (dayOfMonth > 31)
            {
                dayOfMonth = 1;
            }

            return (byte) dayOfMonth;
        }

        /// <summary>
        /// Instance is the week index within the month (for example 2 for a second weekday), used
        /// only by the Nth patterns.
        /// </summary>
        private static byte? GetMonthlyInstanceOfWeek(Microsoft.Office.Interop.Outlook.RecurrencePattern recurrencePattern, RecurrencePattern pattern)
        {
            if (pattern == Infrastructure.Enums.RecurrencePattern.MonthlyNth || pattern == Infrastructure.Enums.RecurrencePattern.YearlyNth)
            {
                return (byte) recurrencePattern.Instance;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// MonthOfYear is passed through unshifted; utcDayDiff is not applied to the month.
        /// </summary>
        private static byte? GetYearlyMonth(Microsoft.Office.Interop.Outlook.RecurrencePattern recurrencePattern, RecurrencePattern pattern)
        {
            switch (pattern)
            {
                case Infrastructure.Enums.RecurrencePattern.Yearly:
                case Infrastructure.Enums.RecurrencePattern.YearlyNth:
                    return (byte) recurrencePattern.MonthOfYear;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A value already stored is parsed and returned. Otherwise the date is computed from the
        /// item, and it is stored, with a save in non-cached mode, only when the item is an
        /// exception; occurrences recompute it on each call. Any failure, including a parse
        /// failure, is logged and gives null.
        /// </summary>
        private DateTime? GetOriginalDateProperty()
        {
            try
            {
                var originalDate = GetUserProperty(JmOriginalDateKey);
                if (originalDate != null)
                {
                    return DateTime.Parse(originalDate);
                }

                var newOriginalDate = GetOriginalDate(AppointmentItem);

                if (AppointmentItem.RecurrenceState == OlRecurrenceState.olApptException)
                {
                    SetUserProperty(JmOriginalDateKey, newOriginalDate.ToString());

                    if (!IsCachedMode.Value)
                    {
                        AppointmentItem.SaveAs($"{Path.GetTempPath()}/{Id}", OlSaveAsType.olMSG);
                    }
                }

                return newOriginalDate;
            }
            catch (Exception exc)
            {
                logger.Log(exc);
                return null;
            }
        }

        /// <summary>
        /// For an unmodified occurrence the current Start is its original date. For an exception,
        /// the exception entry with Deleted false and the same start as this item supplies it. If
        /// reading an entry throws, that entry's original date is taken and the search stops. It
        /// returns null when nothing matches or the item does not belong to a series.
        /// </summary>
        private static DateTime? GetOriginalDate(AppointmentItem appointmentItem)
        {
            if (appointmentItem.RecurrenceState != OlRecurrenceState.olApptException && appointmentItem.RecurrenceState != OlRecurrenceState.olApptOccurrence)
            {
                return null;
            }

            using (var patternWrapper = RcwWrapper.Create(appointmentItem.GetRecurrencePattern()))
            {
                var pattern = patternWrapper.Value;
                switch (appointmentItem.RecurrenceState)
                {
                    case OlRecurrenceState.olApptOccurrence:
                        return appointmentItem.Start;
                    case OlRecurrenceState.olApptException:
                        DateTime? originalDate = null;
                        using (var exceptions = RcwWrapper.Create(pattern.Exceptions))
                        {
                            foreach (Microsoft.Office.Interop.Outlook.Exception exception in new ExceptionCollection(exceptions.Value))
                            {
                                try
                                {
                                    if (exception.Deleted != true && exception.GetStart() == appointmentItem.Start)
                                    {
                                        originalDate = exception.OriginalDate;
                                        break;
                                    }
                                }
                                catch
                                {
                                    originalDate = exception.OriginalDate;
                                    break;
                                }
                            }
                        }

                        return originalDate;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds the participant address list with userMailAddress first, added without
        /// validation. Each sendable recipient gets one address chosen by its address-entry type:
        /// the primary SMTP address for Exchange users and lists, Email1 for contacts, and Address
        /// for LDAP and SMTP entries; other types are skipped. Duplicates are not removed. A
        /// failing recipient is logged and skipped, and an outer failure returns the addresses
        /// gathered so far. It returns null only when there is no item.
        /// </summary>
        public IEnumerable<string> GetAllMeetingRecipients(string userMailAddress)
        {
            var retEmails = new List<string>();
            try
            {
                if (AppointmentItem == null)
                {
                    return null;
                }

                retEmails.Add(userMailAddress);

                var recipients = AppointmentItem.Recipients;
                // ResolveAll runs before the loop; each recipient is still resolved again before
                // its address entry is read.
                recipients?.ResolveAll();

                if (recipients == null)
                {
                    return retEmails.ToArray();
                }

                try
                {
                    foreach (Recipient recipient in new RecipientCollection(recipients))
                    {
                        try
                        {
                            if (!recipient.Sendable)
                            {
                                continue;
                            }

                            recipient.Resolve();

                            var addressEntry = recipient.AddressEntry;
                            switch (addressEntry.AddressEntryUserType)
                            {
                                case OlAddressEntryUserType.olExchangeUserAddressEntry:
                                case OlAddressEntryUserType.olExchangeRemoteUserAddressEntry:
                                {
                                        var exchuser = addressEntry.GetExchangeUser();
                                        if (exchuser != null && exchuser.PrimarySmtpAddress.IsValidEmail())
                                        {
                                            retEmails.Add(exchuser.PrimarySmtpAddress);
                                        }
                                        break;
                                    }
                                case OlAddressEntryUserType.olExchangeDistributionListAddressEntry:
                                case OlAddressEntryUserType.olOutlookDistributionListAddressEntry:
                                {
                                        var exchDl = addressEntry.GetExchangeDistributionList();
                                        if (exchDl != null &&
                                            exchDl.PrimarySmtpAddress.IsValidEmail())
                                        {
                                            retEmails.Add(exchDl.PrimarySmtpAddress);
                                        }
                                        break;
                                    }
                                case OlAddressEntryUserType.olOutlookContactAddressEntry:
                                {
                                    var contact = addressEntry.GetContact();
                                    if (contact == null)
                                    {
                                        break;
                                    }

                                    // A contact whose Email1 is not a valid address is looked up
                                    // through the MAPI namespace as an Exchange address and mapped
                                    // to that user's primary SMTP address.
                                    if (!contact.Email1Address.IsValidEmail())
                                    {
                                        var address = GetAddressEntryFromExchangeAddress(AppointmentItem.Application, contact.Email1Address);
                                        if (address == null)
                                        {
                                            // Inside the switch, continue moves straight to the
                                            // next recipient.
                                            continue;
                                        }

                                        var exchuser = address.GetExchangeUser();
                                        if (exchuser != null && exchuser.PrimarySmtpAddress.IsValidEmail())
                                        {
                                            retEmails.Add(exchuser.PrimarySmtpAddress);
                                        }
                                    }
                                    else
                                    {
                                        retEmails.Add(contact.Email1Address);
                                    }
                                }
                                    break;
                                case OlAddressEntryUserType.olLdapAddressEntry:
                                case OlAddressEntryUserType.olSmtpAddressEntry:
                                    if (recipient.Address.IsValidEmail())
                                    {
                                        retEmails.Add(recipient.Address);
                                    }
                                    break;
                            }
                        }
                        catch (Exception e)
                        {
                            logger.Log("Error in Get Recipient address", e);
                        }
                    }
                }
                finally
                {
                    // Released whether or not the loop throws; the outer catch then still returns
                    // the partial list.
                    ComObjects.Release(recipients);
                }

                return retEmails.ToArray();
            }
            catch (Exception e)
            {
                logger.Log("Error in GetRecipients", e);
                return retEmails.ToArray();
            }
        }

        [HandleException("Error Adding userSettings data")]
        public virtual void AddSysaToUserSettings(string userSettings)
        {
            SetUserProperty(JmSettingsKey, userSettings);
            if (!IsCachedMode.Value)
            {
                AppointmentItem.SaveAs($"{Path.GetTempPath()}/{Id}", OlSaveAsType.olMSG);
            }
        }

        [HandleException("Error in GetSysaToUserSettings")]
        public virtual string GetSysaToUserSettings()
        {
            return GetUserProperty(JmSettingsKey);
        }

        /// <summary>
        /// Snapshots the end time: EndUTC for a single appointment, or RecurrenceEndUtc (with its
        /// 6-hour padding) for any series state. When the result is null, for example a series with
        /// no end date, nothing is written and any earlier value stays.
        /// </summary>
        public void SetNotModifiedEndUtc()
        {
            DateTime? endDate = null;
            switch (AppointmentItem.RecurrenceState)
            {
                case OlRecurrenceState.olApptNotRecurring:
                    endDate = AppointmentItem.EndUTC;
                    break;
                case OlRecurrenceState.olApptMaster:
                case OlRecurrenceState.olApptOccurrence:
                case OlRecurrenceState.olApptException:
                    endDate = RecurrenceEndUtc;
                    break;
            }

            if (endDate.HasValue)
            {
                SetUserProperty(JmNotModifiedEndKey, endDate.HasValue ? endDate.ToString() : null);
            }
        }

        public DateTime? GetNotModifiedEndUtc()
        {
            var value = GetUserProperty(JmNotModifiedEndKey);
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            // The string written by ToString is parsed with the current culture, so writing and
            // reading must use the same culture settings.
            return DateTime.Parse(value);
        }

        public void SetNotModifiedRecurrenceState()
        {
            // Stored as the numeric enum value, for example "2"; Enum.Parse accepts numeric
            // strings, so GetNotModifiedRecurrenceState round-trips it.
            SetUserProperty(JmNotModifiedStateKey, ((int)RecurrenceState).ToString());
        }

        public RecurrenceState? GetNotModifiedRecurrenceState()
        {
            var value = GetUserProperty(JmNotModifiedStateKey);
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }
            return (RecurrenceState)Enum.Parse(typeof(RecurrenceState), value);
        }

        public void SetNotModifiedIsSysaToMeeting()
        {
            // bool.ToString writes "True" or "False", which bool.Parse reads back in
            // GetNotModifiedIsSysaToMeeting.
            SetUserProperty(JmNotModifiedIsSysaToMeetingKey, IsSysaToMeeting.ToString());
        }

        /// <summary>
        /// Refreshes the stored meeting with the item's current subject, times, participants and
        /// recurrence, then writes it back under JmMeetingKey. That key is the one
        /// GetNotModifiedMeetingInformation reads. Nothing is written when no data is stored for
        /// CurrentUserSysatoMail.
        /// </summary>
        public void SetNotModifiedSysaToMeeting()
        {
            var meetingData = GetMeetingInformation(CurrentUserSysatoMail);
            if (meetingData == null)
            {
                return;
            }

            SetUserProperty(JmMeetingKey, JsonConvert.SerializeObject(meetingData));
        }

        public bool GetNotModifiedIsSysaToMeeting()
        {
            var value = GetUserProperty(JmNotModifiedIsSysaToMeetingKey);
            // A missing or empty value counts as false.
            return !string.IsNullOrEmpty(value) && bool.Parse(value);
        }

        /// <summary>
        /// Resolves a raw address string through the MAPI namespace and returns its AddressEntry.
        /// It returns null when the namespace is missing, the name does not resolve, or any step
        /// throws (the error is logged). The recipient and the namespace are released in finally
        /// blocks on every path.
        /// </summary>
        private AddressEntry GetAddressEntryFromExchangeAddress(Microsoft.Office.Interop.Outlook.Application app, string exchangeAddress)
        {
            var nameSpace = app.GetNamespace("MAPI");
            if (nameSpace == null)
            {
                return null;
            }

            try
            {
                var recipient = nameSpace.CreateRecipient(exchangeAddress);
                if (recipient != null)
                {
                    try
                    {
                        if (recipient.Resolve())
                        {
                            return recipient.AddressEntry;
                        }
                    }
                    finally
                    {
                        ComObjects.Release(recipient);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Log(e);
            }
            finally
            {
                ComObjects.Release(nameSpace);
            }

            return null;
        }

        /// <summary>
        /// Shared loader for the stored meeting JSON. It returns null when there is no item or no
        /// stored value (logged at Info level). It also returns null when the stored UserEmail
        /// differs from userMail; the != comparison is ordinal and case-sensitive, so addresses
        /// differing only in letter case do not match.
        /// </summary>
        private MeetingData GetJmMeetingUserProperty(string userMail)
        {
            if (AppointmentItem == null)
            {
                return null;
            }
            var jmData = GetUserProperty(JmMeetingKey);
            if (jmData == null)
            {
                logger.Log("Meeting can't deserialize!", Category.Info, Priority.None);
                return null;
            }
            var meetingData = JsonConvert.DeserializeObject<MeetingData>(jmData);
            if (userMail != meetingData.UserEmail)
            {
                return null;
            }
            return meetingData;
        }
    }
}
