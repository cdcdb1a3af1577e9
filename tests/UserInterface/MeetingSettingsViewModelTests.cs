/*
 * Tests MeetingSettingsViewModel with hand-written fakes. Texts returns each key as its own text,
 * so assertions compare resource keys. Site records which settings page was requested. User
 * supplies only audio information. NewMeeting builds every Meeting from one AudioInfo: own line
 * "L", conference id "1" and one US number. Flags are passed positionally into the Meeting
 * constructor. The tests cover events published by commands, phone number validation read through
 * the indexer, PropertyChanged until closing, when removal is allowed, and which audio warning
 * wins.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.PubSubEvents;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Sysato.Outlook.Infrastructure.Models.User;
using Sysato.UserInterface.ViewModel;
using Xunit;

namespace Sysato.Tests.UserInterface
{
    public class MeetingSettingsViewModelTests
    {
        [Fact]
        public void OpensThePagesThenContinuesOrRemovesAndCloses()
        {
            var events = new EventAggregator();
            var site = new Site();
            var published = new List<string>();
            // Prism's EventAggregator delivers on the publisher's thread by default, so published
            // records the order in which commands raise events.
            events.GetEvent<UpdateAppointmentContentEvent>().Subscribe(m => published.Add("update"));
            events.GetEvent<RemoveAppointmentContentEvent>().Subscribe(m => published.Add("remove"));
            events.GetEvent<SettingsCloseEvent>().Subscribe(b => published.Add("close"));
            var vm = new MeetingSettingsViewModel(NewMeeting(true, false), events, new Texts(), site);

            // The audio page is requested with true and the personal link page with false.
            // OpenAudio is nullable, so null would mean no page was asked for.
            vm.AudioSettingsCommand.Execute();
            Assert.True(site.OpenAudio);
            vm.PersonalLinkCommand.Execute();
            Assert.False(site.OpenAudio);
            vm.ContinueCommand.Execute();
            vm.RemoveCommand.Execute();
            // Continue is expected to publish update then close, and Remove to publish remove then
            // close.
            Assert.Equal(new[] { "update", "close", "remove", "close" }, published);
        }

        /// <summary>
        /// Columns: include, own audio, first number selected, expected error. An empty string
        /// means valid.
        /// </summary>
        [Theory]
        [InlineData(true, false, false, "MeetingValidator_PhoneNumbersRequired")]
        [InlineData(true, false, true, "")]
        [InlineData(true, true, false, "")]
        [InlineData(false, false, false, "")]
        public void PhoneNumbersAreRequiredOnlyWithTheServiceAudio(bool include, bool ownAudio, bool selected, string error)
        {
            var meeting = NewMeeting(include, ownAudio);
            // The model's Priority flag is what these rows treat as the first number being
            // selected.
            meeting.PhoneNumbers[0].Priority = selected;
            var vm = NewViewModel(meeting);

            Assert.Equal(error, vm["PhoneNumbers"]);
            // Continue is enabled exactly when the PhoneNumbers error is empty.
            Assert.Equal(error == "", vm.ContinueCommand.CanExecute());
        }

        [Fact]
        public void SelectingANumberRevalidatesUntilClosed()
        {
            var vm = NewViewModel(NewMeeting(true, false));
            var changed = new List<string>();
            vm.PropertyChanged += (s, e) => changed.Add(e.PropertyName);

            // Selecting a number raises exactly one PropertyChanged, for PhoneNumbers.
            vm.PhoneNumbers[0].Selected = true;
            Assert.Equal(new[] { "PhoneNumbers" }, changed);
            // After CloseCommmand, further selection changes raise nothing, so the list keeps its
            // single entry.
            vm.CloseCommmand.Execute();
            vm.PhoneNumbers[0].Selected = false;
            Assert.Single(changed);
        }

        /// <summary>
        /// Removal is expected only when the meeting has an appointment and it belongs to the
        /// service.
        /// </summary>
        [Theory]
        [InlineData(true, true, true)]
        [InlineData(true, false, false)]
        [InlineData(false, true, false)]
        public void RemoveNeedsAnAppointmentOfTheService(bool hasAppointment, bool isSysaTo, bool canRemove)
        {
            var vm = NewViewModel(NewMeeting(true, false, null, hasAppointment, isSysaTo));
            Assert.Equal(canRemove, vm.RemoveCommand.CanExecute());
        }

        /// <summary>
        /// Columns: include, own audio now, saved own line, saved line, saved country code,
        /// expected warning key. For example, own audio now with saved service audio gives
        /// ChangedToOwn, and a saved code "XX" absent from the US list gives NoLongerAvailable.
        /// </summary>
        [Theory]
        [InlineData(false, true, false, "L", null, null)]
        [InlineData(true, true, false, "L", null, "Warning_AudioLine_ChangedToOwn")]
        [InlineData(true, true, true, "old", null, "Warning_OwnAudioSettings_Changed")]
        [InlineData(true, true, true, "L", null, null)]
        [InlineData(true, false, true, "L", "XX", "Warning_AudioLine_ChangedToSysaTo")]
        [InlineData(true, false, false, "L", "XX", "Warning_PhoneNumbers_NoLongerAvailable")]
        [InlineData(true, false, false, "L", "US", null)]
        public void AudioWarningShowsTheFirstChangeInOrder(bool include, bool ownAudio, bool savedOwn, string savedLine, string savedCode, string warning)
        {
            // AccessCode equals the ConferenceId from NewMeeting, so rows differ only in the
            // own-line flag, the line and the country codes.
            var saved = new UserSettings
            {
                IsOwnConfLine = savedOwn,
                OwnConfLine = savedLine,
                AccessCode = "1",
                SelectedCountryCodes = savedCode == null ? null : new[] { savedCode }
            };
            Assert.Equal(warning, NewViewModel(NewMeeting(include, ownAudio, saved)).AudioWarning);
        }

        private static MeetingSettingsViewModel NewViewModel(Meeting meeting)
        {
            return new MeetingSettingsViewModel(meeting, new EventAggregator(), new Texts(), new Site());
        }

        private static Meeting NewMeeting(bool include, bool ownAudio, UserSettings saved = null, bool hasAppointment = true, bool isSysaTo = true)
        {
            var audio = new AudioInfo
            {
                IsUseOwnAudio = ownAudio,
                OwnConfLine = "L",
                ConferenceId = "1",
                InternationalNumbers = new[] { new InternationalNumber { CountryCode = "US" } }
            };
            // Argument order: user, saved settings, false, hasAppointment, isSysaTo, false,
            // include.
            return new Meeting(new User { AudioInformation = audio }, saved, false, hasAppointment, isSysaTo, false, include);
        }

        private class Texts : IResourceManager
        {
            /// <summary>
            /// Returning the key itself lets tests expect keys such as
            /// "MeetingValidator_PhoneNumbersRequired" as texts.
            /// </summary>
            public string this[string key] => key;
            public Locale CurrentLocale => null;
            public void ChangeLocale(string newLocaleName) { }
            public void RegisterManager(System.Resources.ResourceManager resourceManager) { }
        }

        private class Site : ISiteManager
        {
            public bool? OpenAudio;
            /// <summary>
            /// Records the flag and returns an already completed task, so commands awaiting it
            /// finish synchronously.
            /// </summary>
            public Task ShowSettingsPage(bool openAudio) { OpenAudio = openAudio; return Task.FromResult(0); }
            public void ShowSiteHelp() { }
            public void ShowSite(bool autoLogin) { }
            public void ShowSiteBuy() { }
            public void ShowSitePricing() { }
            public void ShowExternalUri(string uri) { }
            public void Logout() { }
        }

        /// <summary>
        /// Carries only AudioInformation from the test. The other members return fixed values or do
        /// nothing.
        /// </summary>
        private class User : ISysaToUser
        {
            public AudioInfo AudioInformation { get; set; }
            public AccountInfo AccountInformation { get; } = new AccountInfo();
            public SiteInfo SiteInformation { get; set; }
            public bool Saveable => false;
            public bool HasValidConferenceNumbers => true;
            public string UserName { get; set; }
            public string UserAddress { get; set; }
            public string SysatoEmail { get; set; }
            public UserState UserState { get; set; }
            public string Name => null;
            public string AuthenticationType => null;
            public bool IsAuthenticated => false;
            public void SetAudioAndPersonalInfo(ResponseOperation response) { }
            public void AddLoginResult(SiteInfo login) { }
        }
    }
}
