/*
 * Backs a meeting settings dialog whose editable properties read and write straight through to the
 * wrapped Meeting and then raise a change notification. The IDataErrorInfo indexer and the
 * Continue command's can-execute check apply one rule: when audio details are included and own
 * audio is off, at least one phone number must have Priority set. Continue and Remove publish the
 * meeting through the event aggregator and then call Close. Close detaches the phone-number
 * handlers that the constructor attached through the PhoneNumbers setter, and then publishes a
 * close event.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.PubSubEvents;
using Sysato.Outlook.Infrastructure.BaseClasses;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.UserInterface.ViewModel
{
	internal class MeetingSettingsViewModel : ViewModelBase, IDataErrorInfo
	{
		private readonly ISiteManager siteManager;

		private Meeting currentMeeting;
		private string error;
		private DelegateCommand removeCommand;
		private DelegateCommand continueCommand;
		private DelegateCommand audioSettingsCommand;
		private DelegateCommand personalLinkCommand;
		private DelegateCommand closeCommand;

		public MeetingSettingsViewModel(Meeting meeting, IEventAggregator eventAggregator, IResourceManager resourceManager, ISiteManager siteManager)
			: base(eventAggregator, resourceManager)
		{
			// Every wrapper property dereferences CurrentMeeting, so a null meeting is rejected
			// before anything is stored.
			if (meeting == null)
			{
				throw new System.ArgumentNullException(nameof(meeting));
			}

			this.siteManager = siteManager;
			this.currentMeeting = meeting;
			// Assigning through the setter rather than the field subscribes OnPhoneNumberChanged
			// to each number. The meeting must already be stored on the line above, because the
			// setter reads CurrentMeeting.
			this.PhoneNumbers = meeting.PhoneNumbers;
		}

		public Meeting CurrentMeeting
		{
			get
			{
				return this.currentMeeting;
			}

			set
			{
				this.SetProperty(ref this.currentMeeting, value, nameof(this.CurrentMeeting));
			}
		}

		public string PersonalUrl
		{
			get { return this.CurrentMeeting.PersonalUrl; }
			set
			{
				this.CurrentMeeting.PersonalUrl = value;
				this.OnPropertyChanged(() => this.PersonalUrl);
			}
		}

		public bool IsPurlEnable
		{
			get { return this.CurrentMeeting.IsPurlEnabled; }
			set
			{
				this.CurrentMeeting.IsPurlEnabled = value;
				this.OnPropertyChanged(() => this.IsPurlEnable);
			}
		}

		public MeetingMode Mode
		{
			get { return this.CurrentMeeting.Mode; }
			set
			{
				this.CurrentMeeting.Mode = value;
				this.OnPropertyChanged(() => this.Mode);
			}
		}

		public string OwnConferenceLine
		{
			get { return this.CurrentMeeting.OwnConferenceLine; }
			set
			{
				this.CurrentMeeting.OwnConferenceLine = value;
				this.OnPropertyChanged(() => this.OwnConferenceLine);
			}
		}

		public string AccessCode
		{
			get { return this.CurrentMeeting.AccessCode; }
			set
			{
				this.CurrentMeeting.AccessCode = value;
				this.OnPropertyChanged(() => this.AccessCode);
			}
		}

		public bool IsRemember
		{
			get { return this.CurrentMeeting.IsRemember; }
			set
			{
				this.CurrentMeeting.IsRemember = value;
				this.OnPropertyChanged(() => this.IsRemember);
			}
		}

		public bool IsUseOwnAudio
		{
			get { return this.CurrentMeeting.IsUseOwnAudio; }
			set
			{
				this.currentMeeting.IsUseOwnAudio = value;
				this.OnPropertyChanged(() => this.IsUseOwnAudio);
			}
		}

		public bool IncludeAudioDetails
		{
			get { return this.CurrentMeeting.IncludeAudioDetails; }
			set
			{
				this.currentMeeting.IncludeAudioDetails = value;
				this.OnPropertyChanged(() => this.IncludeAudioDetails);
				// PhoneNumbers is also raised so that views bound to it query the indexer again,
				// because the phone-number check depends on this flag.
				this.OnPropertyChanged(() => this.PhoneNumbers);
			}
		}

		public ObservableCollection<InternationalNumber> PhoneNumbers
		{
			get
			{
				return this.CurrentMeeting.PhoneNumbers;
			}

			set
			{
				// Handlers are added only to the numbers in the assigned collection at this
				// moment. Numbers added later get none, and assigning the same items again adds a
				// second subscription to each of them.
				this.CurrentMeeting.PhoneNumbers = value;
				foreach (InternationalNumber number in this.CurrentMeeting.PhoneNumbers)
				{
					number.PropertyChanged += this.OnPhoneNumberChanged;
				}

				this.OnPropertyChanged(() => this.PhoneNumbers);
			}
		}

		public string AudioWarning
		{
			get
			{
				// The checks run in a fixed order and the first match wins. For example, with own
				// audio on, the line not outdated and only OutdatedAccessCode set, the result is
				// the own-settings warning. With own audio off, the line not outdated and one code
				// in NotFoundPhoneNumberCodes, the result is the numbers-unavailable warning.
				if (!this.currentMeeting.IncludeAudioDetails)
				{
					return null;
				}

				if (this.currentMeeting.IsUseOwnAudio)
				{
					if (this.currentMeeting.IsAudioLineOutdated)
					{
						return this.ResourceManager["Warning_AudioLine_ChangedToOwn"];
					}

					if (this.currentMeeting.OutdatedOwnConferenceLine == null && this.currentMeeting.OutdatedAccessCode == null)
					{
						return null;
					}

					return this.ResourceManager["Warning_OwnAudioSettings_Changed"];
				}

				if (this.currentMeeting.IsAudioLineOutdated)
				{
					return this.ResourceManager["Warning_AudioLine_ChangedToSysaTo"];
				}

				if (this.currentMeeting.NotFoundPhoneNumberCodes.Any())
				{
					return this.ResourceManager["Warning_PhoneNumbers_NoLongerAvailable"];
				}

				return null;
			}
		}

		public DelegateCommand AudioSettingsCommand
		{
			get
			{
				// Each command is created on first access and then cached, so bindings and
				// RaiseCanExecuteChanged always refer to the same instance.
				return this.audioSettingsCommand ?? (this.audioSettingsCommand = new DelegateCommand(this.OpenAudioSettings));
			}
		}

		public DelegateCommand PersonalLinkCommand
		{
			get
			{
				return this.personalLinkCommand ?? (this.personalLinkCommand = new DelegateCommand(this.OpenAccountSettings));
			}
		}
		public DelegateCommand CloseCommmand
		{
			get
			{
				return this.closeCommand ?? (this.closeCommand = new DelegateCommand(this.Close));
			}
		}

		public DelegateCommand ContinueCommand
		{
			get
			{
				return this.continueCommand ??
							(this.continueCommand = new DelegateCommand(this.UpdateAppointment, this.CanUpdateAppointment));
			}
		}

		public DelegateCommand RemoveCommand
		{
			get
			{
				return this.removeCommand ??
							(this.removeCommand = new DelegateCommand(this.RemoveAppointment, this.CanRemoveAppointment));
			}
		}

		public string Error
		{
			get { return this.error; }
		}

		public string this[string columnName]
		{
			get
			{
				// Every validation query refreshes Continue's enabled state, which keeps the
				// button in step with the same rule that CanUpdateAppointment applies.
				this.ContinueCommand.RaiseCanExecuteChanged();
				// At least one number with Priority set is required, but only when SysaTo audio
				// details are included. With own audio or no audio details, the list is not
				// checked.
				if ("PhoneNumbers" == columnName
					&& this.IncludeAudioDetails 
					&& !this.currentMeeting.IsUseOwnAudio
					&& this.PhoneNumbers.Count(s => s.Priority) == 0)
				{
					// For example, with audio details included, own audio off and three numbers of
					// which none has Priority, this message is returned and kept in error.
					this.error = this.ResourceManager["MeetingValidator_PhoneNumbersRequired"];
					return this.Error;
				}

				// Any other column, or a passing check, clears error, so Error reflects only the
				// most recent query.
				this.error = string.Empty;
				return string.Empty;
			}
		}

		private bool CanUpdateAppointment()
		{
			// Own audio or no audio details skips the phone-number rule entirely; otherwise at
			// least one number must have Priority.
			if (this.IsUseOwnAudio || !this.IncludeAudioDetails)
			{
				return true;
			}

			return this.PhoneNumbers.Count(s => s.Priority) != 0;
		}

		private void UpdateAppointment()
		{
			// The published object is the meeting itself, which already holds every edit made
			// through the wrapper properties.
			this.EventAggregator.GetEvent<UpdateAppointmentContentEvent>().Publish(this.CurrentMeeting);
			this.Close();
		}

		private bool CanRemoveAppointment()
		{
			// Removal is offered only for a meeting that has an appointment and is a SysaTo
			// meeting; if either is false, the command stays disabled.
			return this.CurrentMeeting.HasAppointment && this.CurrentMeeting.IsSysaToMeeting;
		}

		private void RemoveAppointment()
		{
			this.EventAggregator.GetEvent<RemoveAppointmentContentEvent>().Publish(this.CurrentMeeting);
			this.Close();
		}

		private void OpenAudioSettings()
		{
			this.siteManager.ShowSettingsPage(openAudio: true);
		}

		private void OpenAccountSettings()
		{
			this.siteManager.ShowSettingsPage(openAudio: false);
		}

		private void Close()
		{
			// Handlers are removed only from the numbers in the current collection. Numbers from a
			// collection that was replaced earlier keep their handler.
			foreach (InternationalNumber number in this.CurrentMeeting.PhoneNumbers)
			{
				number.PropertyChanged -= this.OnPhoneNumberChanged;
			}

			this.EventAggregator.GetEvent<SettingsCloseEvent>().Publish(true);
		}

		private void OnPhoneNumberChanged(object o, PropertyChangedEventArgs e)
		{
			// Only a change to Selected re-raises PhoneNumbers; a Priority change alone does not
			// trigger that notification.
			if (e.PropertyName != nameof(InternationalNumber.Selected))
			{
				return;
			}

			this.OnPropertyChanged(() => this.PhoneNumbers);
		}
	}
}
