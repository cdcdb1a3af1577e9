/*
 * Exercises the add-in's user jobs end to end. Each test opens an AddinRun, acts through run.Host
 * (ribbon clicks, sends, saves, inspector events, quit) and answers dialogs with run.Dialog.On. It
 * then checks the Outlook items, the meeting service host's records, files in run.DataFolder and
 * run.Log. The helpers build on one another: Remember writes the per-user settings file, Scheduled
 * uses it after a login to open a filled invitation, and Sent sends that invitation and waits for
 * the meeting id the service returns. Results that arrive later are awaited with run.Until, whose
 * second argument names what is awaited.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Caching;
using System.Text;
using System.Xml.Serialization;
using MeetingService;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Unity;
using Microsoft.Win32;
using OutlookStandIn;
using Sysato.Logic;
using Sysato.Outlook;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.User;
using Xunit;

namespace Sysato.Tests.Addin
{
    /// <summary>
    /// Jobs 2-14 of the add-in, each through the program as the host runs it.
    /// </summary>
    public class JobTests
    {
        /// <summary>
        /// The account most tests act as: SignIn posts it to the login page, the web login test
        /// expects it as the logged-in caption, and Remember names its settings file after it and
        /// gives only it a selected country.
        /// </summary>
        private const string Email = MeetingServiceHost.InternationalEmail;
        /// <summary>
        /// Ribbon control ids, compared with ADXRibbonButton.Id by Button and passed unchanged to
        /// run.Host.Click, run.Caption and run.Host.IsEnabled; LogInOut's caption toggles between
        /// "Log in" and "Log out", and LoggedInName's shows the account or "Not logged in".
        /// </summary>
        private const string LogInOut = "adxRibbonButton_66382edb556b44789de48b8a37d69ec6";
        private const string LoggedInName = "adxRibbonButton_0171edc35e2545a39366ca291a85be0c";
        /// <summary>
        /// This id has the same text as the Feature member that the quit-tracking test expects to
        /// reach the service after a Schedule click.
        /// </summary>
        private const string Schedule = "UI_OUTLOOK_MAIN_SCHEDULE_MEETING";
        private const string Convert = "adxRibbonButton_fc233367ba214a39bb7297556628a79b";
        private const string Start = "adxRibbonButton_6806619969ab4d49901cf4dded2b02aa";
        private const string StartFromCalendar = "adxRibbonButton_61fb372566934dfabf13dcee215b0600";
        private const string Help = "adxRibbonButton_39717dae112e4c0aa952d4939f5f66ac";
        /// <summary>
        /// Current-user registry key whose DisplayIcon value gives the path of the installed
        /// client; the start test creates it and deletes the whole tree afterwards.
        /// </summary>
        private const string ClientKey = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\SysaTo";

        /// <summary>
        /// Local time on the day after today: Tomorrow(10) is 10:00 tomorrow, and Tomorrow(0) is
        /// tomorrow's midnight, which the recurring test uses as the base of a series end 30 days
        /// on.
        /// </summary>
        private static DateTime Tomorrow(int hour) => DateTime.Today.AddDays(1).AddHours(hour);

        /// <summary>
        /// Gives null both when the indexer yields no property and when its value isn't a string,
        /// so waiting for a non-null result waits for a text value to be written.
        /// </summary>
        private static string Property(OutlookAppointmentItem item, string name) => item.UserProperties[name]?.Value as string;

        /// <summary>
        /// Single throws unless exactly one button in the module's container has the id, so a
        /// changed or duplicated id fails the test here rather than later.
        /// </summary>
        private static AddinExpress.MSO.ADXRibbonButton Button(AddinRun run, string id) =>
            run.Host.Module.GetContainer().Components.OfType<AddinExpress.MSO.ADXRibbonButton>().Single(b => b.Id == id);

        /// <summary>
        /// Settings as the settings window remembers them for the user (Remember on).
        /// </summary>
        private static void Remember(AddinRun run, string email = Email, bool ownLine = false, MeetingMode mode = MeetingMode.Otc)
        {
            // The file is settings_ plus the email, in run.DataFolder; disposing the writer before
            // returning flushes it, so the whole file is there before the add-in reads it.
            using (var writer = new StreamWriter(Path.Combine(run.DataFolder, "settings_" + email + ".xml")))
            {
                // Only the default account gets a selected country (GB), and the own conference
                // line and access code are filled only when ownLine is set; the schedule test
                // matches its expected text against exactly these values.
                new XmlSerializer(typeof(UserSettings)).Serialize(writer, new UserSettings
                {
                    IsRemember = true, IncludeAudioDetails = true, Mode = mode, SelectedCountryCodes = email == Email ? new[] { "GB" } : null, UserEmail = email,
                    IsOwnConfLine = ownLine, OwnConfLine = ownLine ? "+1 555 0199" : null, AccessCode = ownLine ? "7788990" : null
                });
            }
        }

        /// <summary>
        /// A meeting scheduled from the explorer ribbon and filled with the remembered settings.
        /// </summary>
        private static OutlookAppointmentItem Scheduled(AddinRun run, string subject = "Plan")
        {
            // The settings are written before the login and the login happens before the Schedule
            // click, so the invitation is filled from them.
            Remember(run);
            run.LoggedIn();
            run.Host.Click(Schedule);
            // The inspector is null until one opens; the wait ends when its item carries
            // OutlookAppointmentStateInfo.SysaToKey in BillingInformation, the mark these tests
            // use throughout for an item the add-in has turned into its meeting.
            run.Until(() => run.Outlook.Inspector?.Item.BillingInformation == OutlookAppointmentStateInfo.SysaToKey, "the invitation");
            // The subject is set only after filling, so an empty subject passed in (as the
            // validation test does) reaches the send unchanged.
            run.Outlook.Inspector.Item.Subject = subject;
            return run.Outlook.Inspector.Item;
        }

        private static OutlookAppointmentItem Sent(AddinRun run)
        {
            var item = Scheduled(run);
            // Send returning true means the send went ahead; jmMeetingId is written once the
            // service has created the meeting, so the helper returns only after that round trip.
            Assert.True(run.Host.Send(item));
            run.Until(() => Property(item, "jmMeetingId") != null, "the meeting id");
            return item;
        }

        [Fact]
        public void WebLoginShowsTheEmailAndLogoutClearsTheStoredTicket()
        {
            AddinRun.Run(run =>
            {
                // The handler replaces the login window: it signs in against the LoginModel's
                // BaseAddress and hands back the SiteInfo the window would produce.
                run.Dialog.On("WebLoginAsync", a => SignIn(((LoginModel)a[0]).BaseAddress));
                var ticket = Path.Combine(run.DataFolder, "ticket.xml");

                // The run was made with storedTicket: false, so this click starts from logged out
                // and goes through WebLoginAsync.
                run.Host.Click(LogInOut);
                run.Until(() => run.Caption(LogInOut) == "Log out", "the web login");

                Assert.Equal(Email, run.Caption(LoggedInName));
                // After the web login the ticket file in the data folder holds the account's
                // ticket; logout later rewrites it without it.
                Assert.Contains(MeetingServiceHost.InternationalTicket, File.ReadAllText(ticket));
                // The resolved IOutlook is cast to the concrete Outlook class to reach
                // IsUserLoggedIn, whose task is polled with run.Until before Result is read, so
                // reading Result doesn't block.
                var loggedIn = ((Sysato.Outlook.Outlook)run.Container.Resolve<Sysato.Interfaces.IOutlook>()).IsUserLoggedIn();
                run.Until(() => loggedIn.IsCompleted, "the login check");
                Assert.True(loggedIn.Result);
                // Logout is checked without run.Until, so both captions must already have changed
                // when Click returns.
                run.Host.Click(LogInOut);
                Assert.Equal("Log in", run.Caption(LogInOut));
                Assert.Equal("Not logged in", run.Caption(LoggedInName));
                Assert.DoesNotContain(MeetingServiceHost.InternationalTicket, File.ReadAllText(ticket));
            }, storedTicket: false);
        }

        /// <summary>
        /// What the login window does: the user signs in on the page, and the LoggedIn.aspx address
        /// it is sent to is read as LoginViewModel reads it.
        /// </summary>
        private static SiteInfo SignIn(string address)
        {
            var request = (HttpWebRequest)WebRequest.Create(address);
            request.Method = "POST";
            // Redirects are not followed, so the LoggedIn.aspx address stays readable in the
            // response's Location header.
            request.AllowAutoRedirect = false;
            request.ContentType = "application/x-www-form-urlencoded";
            var form = Encoding.UTF8.GetBytes("email=" + Uri.EscapeDataString(Email) + "&password=" + MeetingServiceHost.Password);
            // The form is UTF-8 bytes written in full to the request stream before GetResponse
            // sends the request.
            request.GetRequestStream().Write(form, 0, form.Length);
            using (var response = request.GetResponse())
            {
                // The query after '?' is split on '&' and each pair on '=', keeping the unescaped
                // second part; for example ?email=a%40b&x=1 gives email → a@b and x → 1, and
                // ToDictionary throws on a repeated key.
                var data = new Uri(response.Headers["Location"]).Query.TrimStart('?').Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]));
                // Indexing a key that the redirect lacks throws KeyNotFoundException, so all four
                // values must be in the address.
                return new SiteInfo { SessionId = data["sessionid"], AutoLoginTicket = data["autologinticket"], UserEmail = data["email"], TrackingId = data["trackingid"] };
            }
        }

        /// <summary>
        /// The cases: the default account in Otc mode lists the GB number, in Purl mode shows the
        /// personal address, the own-line account remembered with its line shows that line, and the
        /// same account remembered without its line gets no filled invitation.
        /// </summary>
        [Theory]
        [InlineData(Email, false, MeetingMode.Otc, "GB: +44")]
        [InlineData(Email, false, MeetingMode.Purl, "/anna\"")]
        [InlineData(MeetingServiceHost.OwnLineEmail, true, MeetingMode.Otc, "Call +1 555 0199")]
        [InlineData(MeetingServiceHost.OwnLineEmail, false, MeetingMode.Otc, null)]
        public void ScheduleFillsTheInvitationWithTheRememberedSettingsUnlessTheAudioChanged(string email, bool ownLine, MeetingMode mode, string expected)
        {
            AddinRun.Run(run =>
            {
                // The stored ticket matches the account under test; the ticket, the settings and
                // the calendar selection are all in place before run.Host.Start.
                run.WriteTicket(email, email == Email ? MeetingServiceHost.InternationalTicket : MeetingServiceHost.OwnLineTicket);
                Remember(run, email, ownLine, mode);
                run.Outlook.Explorer.CurrentView.SelectedStartTime = Tomorrow(10);
                run.Outlook.Explorer.CurrentView.SelectedEndTime = Tomorrow(11);
                run.Host.Start();
                run.LoggedIn();

                run.Host.Click(Schedule);
                // Either outcome ends the wait: a filled item has a Location, while the last case
                // asks for the settings window instead.
                run.Until(() => run.Outlook.Inspector?.Item.Location != null || run.Dialog.Args("ShowMeetingSettings").Any(), "the invitation");

                var item = run.Outlook.Inspector.Item;
                // The invitation takes its start from the explorer's selected time.
                Assert.Equal(Tomorrow(10), item.Start);
                if (expected == null)
                {
                    Assert.Null(item.BillingInformation);
                    return;
                }

                // jmMeeting holds the meeting as JSON; its TemporaryViewerCode is what the Otc
                // location ends with.
                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<MeetingData>(Property(item, "jmMeeting"));
                Assert.Equal(OutlookAppointmentStateInfo.SysaToKey, item.BillingInformation);
                // In Otc mode the location is the service address plus the viewer code, in Purl
                // mode the service address plus the account's personal path.
                Assert.Equal(mode == MeetingMode.Otc ? run.Service.BaseUrl + data.TemporaryViewerCode : run.Service.BaseUrl + "anna", item.Location);
                // Bookmarks.Item takes its key by ref as object, hence the boxed local; the
                // bookmark's range is the invitation text alone, apart from the rest of the body.
                object name = "sysaToMeetingInvitation";
                var invitation = ((WordRange)item.Document.Bookmarks.Item(ref name).Range).Text;
                Assert.Contains(expected, invitation);
                // The viewer code line is present exactly when the mode is Otc.
                Assert.Equal(mode == MeetingMode.Otc, invitation.Contains("Viewer code: " + data.TemporaryViewerCode));
                // No region beyond the remembered ones is listed.
                Assert.DoesNotContain("US: +1", invitation);
            }, start: false);
        }

        /// <summary>
        /// Lite gets SeePlansDialog, an expired trial InvitedPresenterDialog, and a Pro account
        /// with failed renewal none of the three dialogs; in every case no invitation opens.
        /// </summary>
        [Theory]
        [InlineData(SubscriptionType.Lite, SubsubscriptionStatus.Ok, "SeePlansDialog")]
        [InlineData(SubscriptionType.Trial, SubsubscriptionStatus.TrialExpired, "InvitedPresenterDialog")]
        [InlineData(SubscriptionType.Pro, SubsubscriptionStatus.FailedRenewal, null)]
        public void AccountThatCannotMeetGetsItsDialogAndNoMeeting(SubscriptionType type, SubsubscriptionStatus status, string dialog)
        {
            AddinRun.Run(run =>
            {
                run.LoggedIn();

                run.Host.Click(Schedule);

                Assert.Null(run.Outlook.Inspector);
                // Counts calls across all three dialogs, so an extra or wrong dialog fails even
                // when the expected one appeared.
                Assert.Equal(dialog == null ? 0 : 1, new[] { "SeePlansDialog", "InvitedPresenterDialog", "BuySysaToDialog" }.Sum(d => run.Dialog.Args(d).Length));
                Assert.True(dialog == null || run.Dialog.Args(dialog).Any());
            }, setService: service => service.SetAccount(Email, type, status));
        }

        [Fact]
        public void ConvertShowsTheSettingsWindowWhoseContinueFillsAndRemembers()
        {
            AddinRun.Run(run =>
            {
                run.LoggedIn();
                var item = run.Outlook.AddAppointment("Review", Tomorrow(10), Tomorrow(11));
                item.Display();
                // Takes the place of the settings window: it checks that the meeting wraps an
                // appointment not yet converted, turns Remember on and audio off, and publishes
                // UpdateAppointmentContentEvent as the window's Continue does, returning null.
                run.Dialog.On("ShowMeetingSettings", a =>
                {
                    var meeting = (Meeting)a[0];
                    Assert.True(meeting.HasAppointment && !meeting.IsSysaToMeeting);
                    meeting.IsRemember = true;
                    meeting.IncludeAudioDetails = false;
                    run.Events.GetEvent<UpdateAppointmentContentEvent>().Publish(meeting);
                    return null;
                });

                run.Host.Click(Convert, true);
                run.Until(() => item.BillingInformation == OutlookAppointmentStateInfo.SysaToKey, "the invitation");

                // With audio details off the body gets the viewer code but no access code.
                Assert.Contains("Viewer code", item.Body);
                Assert.DoesNotContain("Access code", item.Body);
                // The settings chosen for this appointment are stored on the item as XML, while
                // Remember on also writes them to the user's settings file.
                Assert.Contains("<IncludeAudioDetails>false", Property(item, "jmUserSeetings"));
                Assert.Contains("<IsRemember>true", File.ReadAllText(Path.Combine(run.DataFolder, "settings_" + Email + ".xml")));
            });
        }

        [Fact]
        public void RemoveCancelsTheSentMeetingAndStripsTheItem()
        {
            AddinRun.Run(run =>
            {
                var item = Sent(run);
                // The id is read back as the key into the host's Meetings.
                var id = int.Parse(Property(item, "jmMeetingId"));
                run.Dialog.On("ShowMeetingSettings", a =>
                {
                    // Publishing RemoveAppointmentContentEvent with the window's meeting plays the
                    // window's remove choice.
                    run.Events.GetEvent<RemoveAppointmentContentEvent>().Publish((Meeting)a[0]);
                    return null;
                });

                run.Host.Click(Convert, false);
                // The service cancels first; stripping the item is awaited separately and leaves
                // BillingInformation as an empty string rather than null.
                run.Until(() => run.Service.Meetings[id].Cancelled, "the cancellation");

                run.Until(() => item.BillingInformation == string.Empty, "the item stripped");
                Assert.DoesNotContain("Viewer code", item.Body);
                Assert.Null(Property(item, "jmMeetingId"));
            });
        }

        [Fact]
        public void SendCreatesTheMeetingThenUpdatesAndCancelsIt()
        {
            AddinRun.Run(run =>
            {
                var item = Sent(run);
                // The recipient added after the first send must appear in the update's
                // participants.
                item.Recipients.Add("Bert", "bert@example.test");
                // Single fails if the first send made more than one meeting; the final Single
                // check shows that neither the update nor the cancellation added another.
                var meeting = run.Service.Meetings.Values.Single();
                Assert.Equal(meeting.Id.ToString(), Property(item, "jmMeetingId"));
                Assert.Equal("Plan", meeting.Data.Name);

                item.Subject = "Plan B";
                Assert.True(run.Host.Send(item));
                run.Until(() => meeting.Data.Name == "Plan B", "the update");
                Assert.Contains("bert@example.test", meeting.Data.Participants);

                item.MeetingStatus = OlMeetingStatus.olMeetingCanceled;
                Assert.True(run.Host.Send(item));
                run.Until(() => meeting.Cancelled, "the cancellation");
                Assert.Single(run.Service.Meetings);
            });
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void SendOfAnotherOrganizersOrANeverSentCancelledMeetingIsLeftAlone(bool otherOrganizer)
        {
            AddinRun.Run(run =>
            {
                var item = Scheduled(run);
                // Either an item whose organizer is another address, or a meeting cancelled before
                // it was ever sent.
                if (otherOrganizer)
                {
                    item.Organizer = new OutlookAddressEntry("Olaf", "olaf@example.test", OlAddressEntryUserType.olSmtpAddressEntry);
                }
                else
                {
                    item.MeetingStatus = OlMeetingStatus.olMeetingCanceled;
                }

                // The send still goes ahead, but the add-in does nothing for it: no busy
                // indicator, no meeting at the service and no error dialog.
                Assert.True(run.Host.Send(item));

                Assert.Empty(run.Busy.Args("ShowUpdateBusyIndicator"));
                Assert.Empty(run.Service.Meetings);
                Assert.Empty(run.Dialog.Args("DetailedDialog"));
            });
        }

        [Fact]
        public void RecurringCancelIsSentAfterTheBuffersSecond()
        {
            AddinRun.Run(run =>
            {
                Remember(run);
                run.LoggedIn();
                // Weekly 9:00–10:00 from tomorrow, ending 30 days after tomorrow's midnight.
                var series = run.Outlook.AddSeries("Weekly", Tomorrow(9), Tomorrow(10), OlRecurrenceType.olRecursWeekly, Tomorrow(0).AddDays(30));
                series.Display();
                run.Host.Click(Convert, true);
                run.Until(() => series.BillingInformation == OutlookAppointmentStateInfo.SysaToKey, "the invitation");
                // Accepts the confirm that the write test shows appearing for a series; the series
                // is then made a meeting before it is sent.
                run.Dialog.On("ConfirmDialog", a => true);
                series.MeetingStatus = OlMeetingStatus.olMeeting;
                Assert.True(run.Host.Send(series));
                run.Until(() => Property(series, "jmMeetingId") != null, "the meeting id");
                var meeting = run.Service.Meetings.Values.Single();

                // An update that the service refuses ends the send's handling with its error.
                meeting.Cancelled = true;
                // Marking the host's meeting cancelled makes it refuse the update; the flag is
                // reset afterwards so the later cancellation can be observed.
                Assert.True(run.Host.Send(series));
                run.Until(() => run.Log.Contains("Could not handle item send event"), "the refused update");
                meeting.Cancelled = false;

                series.MeetingStatus = OlMeetingStatus.olMeetingCanceled;
                // The clock is read just before the cancelling send, so the measured gap covers
                // only the buffered wait: at least one second must pass before the service sees
                // the cancellation.
                var sent = DateTime.UtcNow;
                Assert.True(run.Host.Send(series));

                run.Until(() => meeting.Cancelled, "the buffered cancellation");
                Assert.True(DateTime.UtcNow - sent >= TimeSpan.FromSeconds(1));
            });
        }

        [Fact]
        public void FailedValidationStopsTheSend()
        {
            AddinRun.Run(run =>
            {
                var item = Scheduled(run, string.Empty);
                // The version check then asks the service, so the send event has to wait for it.
                MemoryCache.Default.Remove("IsSupportedCache");

                // False means the send was stopped.
                Assert.False(run.Host.Send(item));

                Assert.Empty(run.Service.Meetings);
                // The third argument of DetailedDialog is the message text.
                Assert.Contains(run.Dialog.Args("DetailedDialog"), a => (string)a[2] == "The meeting has no subject");
            });
        }

        [Fact]
        public void WriteAsksToConfirmAWarningAndOffersACopyOnAnError()
        {
            AddinRun.Run(run =>
            {
                var item = Scheduled(run);
                // Getting the recurrence pattern turns the unsaved single meeting into a series,
                // so its save raises the recurring-meeting confirm.
                item.GetRecurrencePattern();
                item.Save();
                // With no ConfirmDialog handler yet the write does not go through and the item
                // gets no EntryID; once the handler answers true, the second save succeeds.
                Assert.Null(item.EntryID);
                Assert.Equal("This is a recurring meeting", (string)run.Dialog.Args("ConfirmDialog").Single()[2]);
                run.Dialog.On("ConfirmDialog", a => true);
                item.Save();
                Assert.NotNull(item.EntryID);

                // A sent single meeting made a series can't follow at the service: the error
                // offers a new meeting made from a copy.
                var sent = Sent(run);
                // Accepts the error's offer of a new meeting; the copy opens in the inspector,
                // gets its own invitation and keeps the original subject behind "Copy of - ".
                run.Dialog.On("DetailedDialogWithAction", a => true);
                sent.GetRecurrencePattern();
                sent.Save();
                run.Until(() => run.Outlook.Inspector.Item.Location != null, "the copy's invitation");
                Assert.Equal("Copy of - Plan", run.Outlook.Inspector.Item.Subject);
                Assert.Equal(OutlookAppointmentStateInfo.SysaToKey, run.Outlook.Inspector.Item.BillingInformation);
            });
        }

        [Fact]
        public void StartRunsTheInstalledClientOrOffersTheDownload()
        {
            AddinRun.Run(run =>
            {
                var item = Sent(run);
                var plain = run.Outlook.AddAppointment("Lunch", Tomorrow(12), Tomorrow(13));
                run.Outlook.Explorer.Select(plain);
                // The start-from-calendar button follows the selection: disabled for a plain
                // appointment, enabled for the sent meeting.
                Assert.False(run.Host.IsEnabled(StartFromCalendar));
                run.Outlook.Explorer.Select(item);
                Assert.True(run.Host.IsEnabled(StartFromCalendar));

                run.Host.Click(StartFromCalendar);
                // With no client registered the click offers the download, whose first argument is
                // the service's download page with a one-time login ticket.
                run.Until(() => run.Dialog.Args("DownloadDialog").Any(), "the download window");
                Assert.StartsWith(run.Service.BaseUrl + "Download.aspx?oneTimeLoginTicket=", (string)run.Dialog.Args("DownloadDialog")[0][0]);

                var client = run.Script("client");
                // Registering the client script's path under ClientKey makes Start run it instead
                // of offering the download.
                Registry.CurrentUser.CreateSubKey(ClientKey).SetValue("DisplayIcon", client);
                // A known Path lets the check below see that the client's folder was put in front
                // of it.
                Environment.SetEnvironmentVariable("Path", "/usr/bin");
                try
                {
                    run.Host.Click(Start);
                    // The client gets -url followed by the service address.
                    Assert.StartsWith("-url " + run.Service.BaseUrl, run.Ran(client));
                    // The calendar click and this one each started the meeting at the service.
                    Assert.Equal(2, run.Service.Meetings.Values.Single().Starts);
                    Assert.Equal(Path.GetDirectoryName(client) + Path.PathSeparator + "/usr/bin", Environment.GetEnvironmentVariable("Path"));
                }
                finally
                {
                    // Deleting the key and clearing Path undoes the user- and process-wide changes
                    // even when an assertion fails.
                    Registry.CurrentUser.DeleteSubKeyTree(ClientKey);
                    Environment.SetEnvironmentVariable("Path", null);
                }
            });
        }

        [Fact]
        public void HelpOpensTheHelpPage()
        {
            AddinRun.Run(run =>
            {
                var browser = run.Script("help");
                // helpAddress is set to a script before start, so opening the help address runs
                // that script, which run.Ran observes.
                run.Configure("helpAddress", browser);
                run.Host.Start();

                run.Host.Click(Help);

                run.Ran(browser);
            }, start: false);
        }

        [Fact]
        public void InspectorEventsSetTheAppointmentRibbonAndForgetTheEditedItemOnClose()
        {
            AddinRun.Run(run =>
            {
                var item = Sent(run);
                var plain = run.Outlook.AddAppointment("Lunch", Tomorrow(12), Tomorrow(13));
                var convert = Button(run, Convert);
                plain.Display();
                Assert.False(convert.Pressed);
                // Start stays disabled while a plain appointment is shown.
                Assert.False(Button(run, Start).Enabled);
                plain.BillingInformation = OutlookAppointmentStateInfo.SysaToKey;
                // Writing the mark to a shown item is picked up later, not by the write itself, so
                // Convert's pressed state is awaited; the mark is cleared again so the plain item
                // is left as it was.
                run.Until(() => convert.Pressed, "the sync agent");
                plain.BillingInformation = null;

                item.Display();
                Assert.True(convert.Pressed && convert.Enabled && Button(run, Start).Enabled);

                // A deactivated item is no longer validated when it is written.
                run.Host.Deactivate(run.Outlook.Inspector);
                // An empty subject would fail validation; no DetailedDialog shows that validation
                // was skipped.
                item.Subject = string.Empty;
                item.Save();
                Assert.Empty(run.Dialog.Args("DetailedDialog"));

                item.Display();
                // EditedAppointments is static and shared by every test; adding the EntryID by
                // hand and then deactivating and closing the inspector shows that closing removes
                // it.
                AppointmentStateManager.EditedAppointments.Add(item.EntryID);
                run.Host.Deactivate(run.Outlook.Inspector);
                run.Host.Close(run.Outlook.Inspector);
                Assert.DoesNotContain(item.EntryID, AppointmentStateManager.EditedAppointments);
            });
        }

        [Fact]
        public void TrackedFeatureOfTheClickedButtonReachesTheServiceAtQuit()
        {
            AddinRun.Run(run =>
            {
                Scheduled(run);

                // Tracked features are sent to the service at Quit.
                run.Host.Quit();

                Assert.Contains(run.Service.TrackedEvents, e => e.Event.Feature == Feature.UI_OUTLOOK_MAIN_SCHEDULE_MEETING);
            });
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void UnsupportedVersionOffersTheUpdateInsteadOfTheLogin(bool accept)
        {
            AddinRun.Run(run =>
            {
                var updater = run.Script(Path.Combine(run.DataFolder.Substring(run.DataFolder.LastIndexOf('\\') + 1), "updater", "Sysato.Outlook.Updater.exe"));
                run.Dialog.On("UpdateSysaToDialog", a => accept);
                // The configured culture is passed on to the updater.
                run.Configure("culture", "de-DE");
                run.Host.Start();

                run.Host.Click(LogInOut);
                // The service's MinimumVersion of 99.0 makes this version unsupported, so the
                // login click offers the update.
                run.Until(() => run.Dialog.Args("UpdateSysaToDialog").Any(), "the update offer");

                // Whatever the answer, the login window is never asked for and the caption stays
                // "Log in".
                Assert.Empty(run.Dialog.Args("WebLoginAsync"));
                Assert.Equal("Log in", run.Caption(LogInOut));
                if (accept)
                {
                    // Accepting runs the updater with the plugin download page and the culture,
                    // separated by a space.
                    Assert.Equal(run.Service.BaseUrl + "OutlookPluginDownload.aspx de-DE", run.Ran(updater));
                }
            }, storedTicket: false, start: false, setService: service => service.MinimumVersion = "99.0");
        }

        [Fact]
        public void ClientMessageAfterLoginOpensItsPageWhenClosed()
        {
            AddinRun.Run(run =>
            {
                var page = run.Script("page");
                // afterAuthUrl makes the service hand the login a page to show afterwards;
                // pointing it at a script lets the opening be observed.
                run.Service.SetAccount(Email, SubscriptionType.Free, SubsubscriptionStatus.Ok, afterAuthUrl: page);
                run.Host.Start();
                // The auto-login at start shows the client message with the SiteInfo carrying that
                // page.
                run.Until(() => run.Dialog.Args("ShowClientMessageDialog").Any(), "the client message");
                Assert.Equal(page, ((SiteInfo)run.Dialog.Args("ShowClientMessageDialog")[0][0]).AfterAuthUrl);

                // Publishing the close event with the page opens it.
                run.Events.GetEvent<ClientMessageCloseEvent>().Publish(page);

                run.Ran(page);
            }, start: false);
        }

        [Fact]
        public void ErrorReachingTheModuleIsLogged()
        {
            AddinRun.Run(run =>
            {
                // RaiseError returns true, and the exception's message must appear in the log.
                Assert.True(run.Host.Module.RaiseError(new InvalidOperationException("host-side failure")));

                Assert.Contains("host-side failure", run.Log);
            });
        }
    }
}
