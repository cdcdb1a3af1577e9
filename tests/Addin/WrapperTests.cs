/*
 * Checks OutlookAppointment rules through the wrappers IOutlookAppointmentFactory makes from
 * run.Outlook items after a login: recurrence end, meeting data in UTC, settings stored on an
 * appointment, and the bookmarked invitation in the body. Each test builds its items, wraps them
 * with factory.Create and compares the wrapper's values with numbers worked out from the item
 * times. The time-zone test switches TZ and clears TimeZoneInfo's cache, restoring both in a
 * finally block.
 */
using System;
using System.Linq;
using MeetingService;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Unity;
using Newtonsoft.Json;
using OutlookStandIn;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Interfaces;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.User;
using Xunit;

namespace Sysato.Tests.Addin
{
    /// <summary>
    /// The rules of the add-in's appointment wrapper (OutlookAppointment), made by its factory on
    /// the Outlook stand-in's items.
    /// </summary>
    public class WrapperTests
    {
        /// <summary>
        /// Local midnight two days from today, the base of every item time here.
        /// </summary>
        private static readonly DateTime Day = DateTime.Today.AddDays(2);

        /// <summary>
        /// Logs in before resolving the factory and handing both to the body.
        /// </summary>
        private static void Run(Action<AddinRun, IOutlookAppointmentFactory> body)
        {
            AddinRun.Run(run =>
            {
                run.LoggedIn();
                body(run, run.Container.Resolve<IOutlookAppointmentFactory>());
            });
        }

        [Fact]
        public void SeriesEndsSixHoursAfterItsLastOccurrenceOrItsLastMovedException()
        {
            Run((run, factory) =>
            {
                var series = run.Outlook.AddSeries("Daily", Day.AddHours(10), Day.AddHours(11), OlRecurrenceType.olRecursDaily, Day.AddDays(4));
                // Daily 10:00–11:00 ending on Day+4: the last occurrence ends at 11:00 on Day+4,
                // and six hours later is 17:00.
                Assert.Equal(Day.AddDays(4).AddHours(17), factory.Create(series).RecurrenceEndUtc);

                var moved = series.Pattern.GetOccurrence(Day.AddDays(4));
                // Moving that last occurrence to 10:00 on Day+6 makes the moved exception the
                // latest, so the end becomes 17:00 on Day+6.
                moved.Start = Day.AddDays(6).AddHours(10);
                moved.Save();
                Assert.Equal(Day.AddDays(6).AddHours(17), factory.Create(series).RecurrenceEndUtc);

                // Cancelling that exception leaves the series ending with the pattern.
                var deleting = factory.Create(moved);
                // Wrapping the exception itself and marking it as being deleted drops it from the
                // end, back to 17:00 on Day+4.
                deleting.IsBeingDeleted = true;
                Assert.Equal(Day.AddDays(4).AddHours(17), deleting.RecurrenceEndUtc);
            });
        }

        [Fact]
        public void MeetingDataIsReadInUtcWithTheWeekdaysShiftedToTheUtcDay()
        {
            Run((run, factory) =>
            {
                var zone = Environment.GetEnvironmentVariable("TZ");
                Environment.SetEnvironmentVariable("TZ", "Asia/Tokyo");
                // ClearCachedData makes TimeZoneInfo.Local read TZ again; without it the old zone
                // would stay cached.
                TimeZoneInfo.ClearCachedData();
                try
                {
                    // 01:00 on a Tuesday in Tokyo is Monday 16:00 UTC.
                    var tuesday = Day.AddDays(((int)DayOfWeek.Tuesday - (int)Day.DayOfWeek + 7) % 7);
                    var series = run.Outlook.AddSeries("Weekly", tuesday.AddHours(1), tuesday.AddHours(2), OlRecurrenceType.olRecursWeekly, tuesday.AddDays(21));
                    // The series needs jmMeeting with the user's email; that email leads the
                    // participants list.
                    series.UserProperties.Add("jmMeeting", OlUserPropertyType.olText).Value = JsonConvert.SerializeObject(new MeetingData { UserEmail = MeetingServiceHost.InternationalEmail });
                    series.Recipients.Add("Bert", "bert@example.test");
                    // The non-sendable recipient and the one without an address are left out of
                    // the participants, while the Exchange user is kept with its address.
                    series.Recipients.Add("Room", "room@example.test").Sendable = false;
                    series.Recipients.Add("Cara", "cara@example.test", OlAddressEntryUserType.olExchangeUserAddressEntry);
                    series.Recipients.Add("Dan", "no address");

                    var data = factory.Create(series).Appointment.MeetingData;

                    Assert.Equal(new[] { MeetingServiceHost.InternationalEmail, "bert@example.test", "cara@example.test" }, data.Participants);
                    // Tokyo is UTC+9, so 01:00 Tuesday is 16:00 Monday, eight hours before
                    // Tuesday's midnight.
                    Assert.Equal(tuesday.AddHours(-8), data.Start);
                    // The weekday mask moves with the start to Monday, and the pattern start and
                    // end each move back one day, so tuesday+21 becomes tuesday+20.
                    Assert.Equal((byte)OlDaysOfWeek.olMonday, data.RecurrenceData.DayOfWeekMask);
                    Assert.Equal(tuesday.AddDays(-1), data.RecurrenceData.PatternStartDate);
                    Assert.Equal(tuesday.AddDays(20), data.RecurrenceData.PatternEndDate);

                    // 21:00 on the 31st in New York is the 1st in UTC.
                    Environment.SetEnvironmentVariable("TZ", "America/New_York");
                    TimeZoneInfo.ClearCachedData();
                    // The first 31st within the next 62 days; First throws if none of them is a
                    // 31st.
                    var last = Enumerable.Range(0, 62).Select(d => Day.AddDays(d)).First(d => d.Day == 31);
                    var monthly = run.Outlook.AddSeries("Monthly", last.AddHours(21), last.AddHours(22), OlRecurrenceType.olRecursMonthly, last.AddMonths(3));
                    monthly.UserProperties.Add("jmMeeting", OlUserPropertyType.olText).Value = JsonConvert.SerializeObject(new MeetingData { UserEmail = MeetingServiceHost.InternationalEmail });
                    // New York is four or five hours behind UTC, so 21:00 on the 31st is 01:00 or
                    // 02:00 on the 1st in UTC, and the day of month becomes 1.
                    Assert.Equal((byte)1, factory.Create(monthly).Appointment.MeetingData.RecurrenceData.DayOfMonth);
                }
                finally
                {
                    Environment.SetEnvironmentVariable("TZ", zone);
                    TimeZoneInfo.ClearCachedData();
                }
            });
        }

        [Fact]
        public void SettingsSavedAgainInTheAppointmentReplaceTheEarlierOnes()
        {
            Run((run, factory) =>
            {
                var item = run.Outlook.AddAppointment("Review", Day.AddHours(10), Day.AddHours(11));
                // The settings object is made for the wrapped appointment and saves into it.
                var settings = run.Container.Resolve<IAppointmentSettingsFactory>().Create(factory.Create(item));

                settings.Save(new UserSettings { AccessCode = "1" });
                settings.Save(new UserSettings { AccessCode = "2" });

                // Load returns the later save.
                Assert.Equal("2", settings.Load().AccessCode);
            });
        }

        [Fact]
        public void InvitationIsReplacedAndRemovedAtItsBookmarkKeepingTheUsersText()
        {
            Run((run, factory) =>
            {
                var item = run.Outlook.AddAppointment("Review", Day.AddHours(10), Day.AddHours(11));
                item.Body = "Agenda\r\nNotes";
                var appointment = factory.Create(item);

                // The first invitation goes after the user's text on a new line.
                appointment.UpdateSysaToInvitation(item.Document, "<p>one</p>");
                object end = null;
                // InsertAfter on the range built from null bounds adds PS at the end, after the
                // invitation.
                item.Document.Range(ref end, ref end).InsertAfter("PS");
                // Replacing at the bookmark swaps only the old invitation; the text before it and
                // PS after it stay, each separated by a line break.
                appointment.UpdateSysaToInvitation(item.Document, "<p>two</p>\r\n<p>three</p>");
                Assert.Equal("Agenda\r\nNotes\r\n<p>two</p>\r\n<p>three</p>\r\nPS", item.Body);

                // Removal returns true and takes the invitation with its line break, leaving the
                // user's text and PS.
                Assert.True(appointment.TryRemoveSysaToInvitation(item.Document));
                Assert.Equal("Agenda\r\nNotes\r\nPS", item.Body);
            });
        }
    }
}
