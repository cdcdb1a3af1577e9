/*
 * Connects Outlook appointments and meeting items to an online meeting service. It logs the user
 * in, checks the subscription, and writes service-generated invitation HTML into the open
 * inspector's Word editor. Aggregator events subscribed in the constructor drive content updates,
 * content removal, conversion and login-state changes, while ribbon, context-menu and send-time
 * calls come in through the public methods. Shared state ties the flows together: userSettings is
 * built by SetupSettings (on login or RefreshServiceData) and set to null on logout, and
 * CurrentMeeting and the settings flow dereference it. tempOTCForUpdate carries an existing viewer
 * code from ShowMeetingSettingsWindow into UpdateAppointmentContent, and showWarnings lets
 * HandleMeetingEvent silence ValidateMeeting's confirmations. HandleMeetingEvent tags the
 * associated appointment with a GUID user property, so the saved calendar copy can be found again
 * after sending.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Attributes.FeatureTracking;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Interfaces.Validation;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Responses;
using Sysato.Outlook.Infrastructure.Models.User;
using Sysato.Interfaces;
using Sysato.Logic;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Prism.PubSubEvents;
using TaskDialogInterop;
using Document = Microsoft.Office.Interop.Word.Document;
using Exception = System.Exception;
using IFeatureTracking = Sysato.Outlook.Infrastructure.Interfaces.Logic.IFeatureTracking;

namespace Sysato.Outlook
{
    public partial class Outlook : IOutlook
    {
        /// <summary>
        /// CheckMeetingEvent compares MeetingItem.BillingInformation with this key, and only
        /// meeting items carrying exactly this value are handled as service meetings.
        /// </summary>
        private const string JmKey = "join.me";
        private readonly _Application application;
        private readonly ILogger logger;
        private readonly IAuthenticateService authService;
        private readonly ISysaToDialog dialog;
        private readonly IOutlookRibbon outlookRibbon;
        private readonly IOutlookSyncAgent outlookSyncAgent;
        private readonly IResourceManager resourceManager;
        private readonly IAppointmentValidator validator;
        private readonly IEventAggregator eventAggregator;
        private readonly ISysatoMeeting sysatoMeeting;
        private readonly ISysaToEventBuffer sysatoEventBuffer;
        private readonly IOutlookAppointmentFactory appointmentFactory;
        private readonly IAppointmentSettingsFactory appointmentSettingsFactory;
        private readonly IFeatureTracking featureTracking;
        private readonly IValidationErrorHandler validationExceptionHandler;
        private readonly ISysatoService service;
        private readonly ISysatoConfig config;
        private readonly IUserSettingsFactory userSettingsFactory;
        /// <summary>
        /// Null until SetupSettings runs, and set back to null on logout. CurrentMeeting,
        /// UpdateAppointmentContent and ShowMeetingSettingsWindow read userSettings.Item, so they
        /// rely on a prior login or RefreshServiceData.
        /// </summary>
        private ISettings<UserSettings> userSettings;
        /// <summary>
        /// Holds the viewer code of an already sent meeting, set or cleared by
        /// ShowMeetingSettingsWindow. UpdateAppointmentContent reuses it instead of requesting a
        /// new code, so an edited sent meeting keeps its code.
        /// </summary>
        private string tempOTCForUpdate;
        /// <summary>
        /// Read only by ValidateMeeting to decide whether warnings need a confirmation dialog.
        /// HandleMeetingEvent switches it off while it deletes exceptions and calls the service.
        /// </summary>
        private bool showWarnings;

        public Outlook(_Application application, ILogger logger, ISysatoConfig config, IUserSettingsFactory userSettingsFactory, ISysatoService service, IAuthenticateService authService, ISysaToDialog dialog, IOutlookRibbon outlookRibbon, IOutlookSyncAgent outlookSyncAgent,
            IResourceManager resourceManager, IAppointmentValidator validator, IEventAggregator eventAggregator, ISysatoMeeting sysatoMeeting, ISysaToEventBuffer sysatoEventBuffer,
            IOutlookAppointmentFactory appointmentFactory, IAppointmentSettingsFactory appointmentSettingsFactory, IFeatureTracking featureTracking, IValidationErrorHandler validationExceptionHandler)
        {
            this.application = application;
            this.logger = logger;
            this.config = config;
            this.userSettingsFactory = userSettingsFactory;
            this.service = service;
            this.authService = authService;
            this.dialog = dialog;
            this.outlookRibbon = outlookRibbon;
            this.outlookSyncAgent = outlookSyncAgent;
            this.resourceManager = resourceManager;
            this.validator = validator;
            this.eventAggregator = eventAggregator;
            this.sysatoMeeting = sysatoMeeting;
            this.sysatoEventBuffer = sysatoEventBuffer;
            this.appointmentFactory = appointmentFactory;
            this.appointmentSettingsFactory = appointmentSettingsFactory;
            this.featureTracking = featureTracking;
            this.validationExceptionHandler = validationExceptionHandler;

            // Handlers are wired once here and run whenever these events are published. The
            // payload of ConvertToSysaToEvent is discarded.
            eventAggregator.GetEvent<UpdateAppointmentContentEvent>().Subscribe(UpdateAppointmentContent);
            eventAggregator.GetEvent<RemoveAppointmentContentEvent>().Subscribe(RemoveSysaToMeeting);
            eventAggregator.GetEvent<UserStateChangedEvent>().Subscribe(OnUserStateChanged);
            eventAggregator.GetEvent<ConvertToSysaToEvent>().Subscribe(_ => ConvertToSysatoMeeting());

            showWarnings = true;
        }

        public string Version
        {
            get { return application.Version; }
        }

        public IOutlookAppointment Appointment
        {
            get
            {
                // Each read builds a new wrapper from the factory. The code therefore reads
                // Appointment again after a login or after adding meeting info, so that it sees
                // fresh state.
                return appointmentFactory.Create();
            }
        }

        private Meeting CurrentMeeting
        {
            get
            {
                // Builds the meeting model in a fixed order. Settings stored on the appointment
                // come first. Otherwise the user-level settings are used, but only when IsRemember
                // is set; otherwise the value is null. Example: IsRemember false and no
                // appointment settings gives null settings and includeAudioDetails true.
                var appointment = Appointment;
                UserSettings appointmentSettings = appointmentSettingsFactory.Create(appointment).Load();
                MigrateObsoleteSettings(appointmentSettings);
                // The local userSettings shadows the field, so every this.userSettings below means
                // the user-level settings object, not this local.
                var userSettings = appointmentSettings ?? (this.userSettings.Item.IsRemember ? this.userSettings.Load() : null);
                var includeAudioDetails = true;
                // The remembered user choice overrides the per-appointment IncludeAudioDetails.
                // Without remember, the appointment's value is used. With neither, it defaults to
                // true.
                if (this.userSettings.Item.IsRemember)
                {
                    includeAudioDetails = this.userSettings.Item.IncludeAudioDetails;
                }
                else if (userSettings != null)
                {
                    includeAudioDetails = userSettings.IncludeAudioDetails;
                }

                return new Meeting(authService.SysaToUser, userSettings, this.userSettings.Item.IsRemember,
                                   appointment.HasAppointment,
                                   appointment.IsSysaToMeeting,
                                   appointment.IsSentSysaToMeeting,
                                   includeAudioDetails);
            }
        }

        /// <summary>
        /// Upgrades settings that still hold only PhoneNumbers. SelectedCountryCodes is filled with
        /// the country codes of the priority numbers, in place. Settings that already have
        /// SelectedCountryCodes are left alone, and so is a null input. Example: three numbers with
        /// priorities true, false, true yield two codes.
        /// </summary>
        private static void MigrateObsoleteSettings(UserSettings userSettings)
        {
            if (userSettings == null || userSettings.PhoneNumbers == null || userSettings.SelectedCountryCodes != null)
                return;

            userSettings.SelectedCountryCodes = (from pn in userSettings.PhoneNumbers where pn.Priority select pn.CountryCode).ToArray();
        }

        /// <summary>
        /// The work runs in CreateSysaToMeeting, which is async void, so this returns before login
        /// or the settings window finish.
        /// </summary>
        [TrackFeature]
        public virtual void ScheduleMeeting(string featureId = null)
        {
            CreateSysaToMeeting();
        }

        public void StartSysaToMeetingFromAppointment()
        {
            StartSysaToMeeting(Appointment, false);
        }

        public void StartSysaToMeetingFromContextMenu()
        {
            // Uses the appointment selected in the calendar. When the factory finds none, the
            // method returns quietly.
            var appointment = appointmentFactory.CreateByCalendar(application);
            if (appointment == null)
                return;

            StartSysaToMeeting(appointment, true);
        }

        /// <summary>
        /// Async void, so every failure is caught and logged here; callers see no result.
        /// </summary>
        public virtual async void ConvertToSysatoMeeting()
        {
            try
            {
                var loggedIn = await authService.Login();
                outlookSyncAgent.SyncNow();
                // GetIsLiteDialog and GetIsExpiredDialog show dialogs as a side effect. Thanks to
                // short-circuiting, a Lite account sees only the plans dialog and never the expiry
                // dialog.
                if (!loggedIn || GetIsLiteDialog() || GetIsExpiredDialog())
                    return;

                await ConvertAppointmentToSysaToMeeting();
            }
            catch (Exception exception)
            {
                logger.Log("Could not convert appointment to join.me meeting", exception);
            }
        }

        /// <summary>
        /// Makes the open appointment a meeting with the remembered settings, or through the
        /// settings window; one that already is a meeting always gets the window, where it can be
        /// removed.
        /// </summary>
        private async Task ConvertAppointmentToSysaToMeeting()
        {
            await ShowMeetingSettingsWindow(Appointment.IsSysaToMeeting);
        }

        public bool ValidateMeeting()
        {
            MeetingValidatorMessage message = Appointment.Validate();
            switch (message.Status)
            {
                case MeetingValidatorStatus.Successful:
                    return true;
                // With showWarnings off, warnings pass silently. Otherwise the user's answer in
                // the confirm dialog decides the result.
                case MeetingValidatorStatus.SuccessfulWithWarnings:
                    if (!showWarnings)
                        return true;

                    return dialog.ConfirmDialog(message.Message, VistaTaskDialogIcon.Warning, message.Title);
                case MeetingValidatorStatus.Failed:
                    // The handler reports the failure to the user, and false stops the caller.
                    validationExceptionHandler.Handle(message);
                    return false;
                default:
                    // Any status other than Successful, SuccessfulWithWarnings or Failed throws, so a
                    // newly added status has to be handled here.
                    throw UnexpectedValueException.Create(message.Status);
            }
        }

        public async Task<bool> IsUserLoggedIn()
        {
            return await authService.Login();
        }

        public async Task<SendMeetingState> HandleMeetingEvent(MeetingItem meetingItem)
        {
            // Lite accounts leave the send to Outlook untouched. The plans dialog shown by the
            // check is the only effect.
            if (GetIsLiteDialog())
                return SendMeetingState.NotHandled;

            AppointmentItem associatedAppointment = null;
            try
            {
                // If the meeting item has no associated appointment, or the cast or property add
                // fails, the item is not handled at all.
                associatedAppointment = (AppointmentItem)meetingItem.GetAssociatedAppointment(false);
                associatedAppointment.UserProperties.Add("GUID", OlUserPropertyType.olText, Type.Missing, Type.Missing);
            }
            catch
            {
                return SendMeetingState.NotHandled;
            }

            // A fresh GUID per send is written as a text user property. The saved calendar copy is
            // later found with Items.Find on [GUID], because its EntryId is not usable during this
            // event.
            var appointmentId = Guid.NewGuid();
            var property = associatedAppointment.UserProperties["GUID"];
            property.Value = appointmentId.ToString();
            property.DisablePrint();

            // Only the Canceled and NotHandled results stop here. InProgress carries on to the
            // service work below.
            SendMeetingState checkMeetingEventResult = await CheckMeetingEvent(meetingItem);
            if (checkMeetingEventResult == SendMeetingState.Canceled ||
                checkMeetingEventResult == SendMeetingState.NotHandled)
                return checkMeetingEventResult;

            sysatoEventBuffer.ClearBuffer();
            using (IOutlookAppointment appointment = appointmentFactory.Create())
            {
                if (appointment?.Appointment == null)
                    return SendMeetingState.NotHandled;

                MeetingType meetingType = appointment.Appointment.MeetingType;
                // A cancellation is marked as being deleted. It is handled only when the
                // appointment carries a service meeting id; without one there is nothing to
                // cancel.
                if (meetingType == MeetingType.MeetingCancellation)
                {
                    appointment.IsBeingDeleted = true;
                    int? meetingId = appointment.Appointment.MeetingId;
                    if (meetingId == null)
                        return SendMeetingState.NotHandled;
                }

                // A validation failure cancels the send rather than letting Outlook send it
                // unhandled.
                if (!sysatoMeeting.ValidateMeeting(appointment.Appointment, meetingType))
                    return SendMeetingState.Canceled;

                bool success = true;
                bool isRecurringDeleteOrUpdate = IsRecurringDeleteOrUpdate(appointment.Appointment, meetingType);
                // Covers one occurrence of a recurring series that has just become a meeting. It
                // has an EntryId, no stored recurrence state, and its stored flag says it was not
                // a meeting before. Its exceptions are then deleted with warnings suppressed, and
                // a failure is only logged.
                if (!isRecurringDeleteOrUpdate &&
                    appointment.Appointment.EntryId != null &&
                    !appointment.GetNotModifiedRecurrenceState().HasValue &&
                    appointment.RecurrenceState == RecurrenceState.Occurence &&
                    !appointment.GetNotModifiedIsSysaToMeeting() &&
                    appointment.IsSysaToMeeting)
                {
                    bool previousShowWarnings = showWarnings;
                    showWarnings = false;
                    try
                    {
                        appointment.DeleteExceptions();
                    }
                    catch (Exception exception)
                    {
                        logger.Log(exception);
                    }
                    finally
                    {
                        showWarnings = previousShowWarnings;
                    }
                }

                // Recurring cancellations, and updates of already sent recurring meetings, are
                // buffered for delayed sending instead of calling the service now. The sent
                // snapshot is still recorded.
                if (isRecurringDeleteOrUpdate)
                {
                    await sysatoEventBuffer.BufferEventForDelayedSending(appointment.Appointment, meetingType);
                    SetSentAppointmentProperties(appointmentId);

                    return success ? SendMeetingState.InProgress : SendMeetingState.Canceled;
                }

                // Warnings stay off during the service calls. The finally block sets showWarnings
                // back to true, whatever it was before.
                showWarnings = false;
                try
                {
                    // An already sent meeting whose event still comes through as MeetingRequest is
                    // an edit, so it updates the existing service meeting and does not create a
                    // second one.
                    if (appointment.IsSentSysaToMeeting && meetingType == MeetingType.MeetingRequest)
                    {
                        await sysatoMeeting.UpdateMeeting(appointmentFactory);
                    }
                    else
                    {
                        switch (meetingType)
                        {
                            case MeetingType.MeetingRequest:
                                // The new service meeting id must be stored on the calendar copy,
                                // found again through the GUID property, and saved. If the search
                                // finds nothing, the id is not stored.
                                int meetingId = await sysatoMeeting.CreateMeeting(appointmentFactory);
                                var item = application.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar).Items.Find(
                                    $"[GUID]='{appointmentId}'") as AppointmentItem;
                                if (item != null)
                                {
                                    using (var saveAppointment = appointmentFactory.Create(item))
                                    {
                                        saveAppointment.Appointment.MeetingId = meetingId;
                                        saveAppointment.Save();
                                    }
                                }
                                break;
                            case MeetingType.MeetingCancellation:
                                await sysatoMeeting.CancelMeeting(appointmentFactory);
                                break;
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Service errors are logged but do not stop the send. The snapshot below is
                    // still written and InProgress is returned.
                    logger.Log(exception);
                }
                finally
                {
                    showWarnings = true;
                }

                // Records the just-sent values, so that the next send can compare the current
                // state with the GetNotModified values.
                SetSentAppointmentProperties(appointmentId);

                return success ? SendMeetingState.InProgress : SendMeetingState.Canceled;
            }
        }

        private void SetSentAppointmentProperties(Guid appointmentId)
        {
            bool notFound = false;
            // The current appointment is tried first. A null from the factory triggers the GUID
            // search below, and only that path calls Save explicitly.
            using (var appointment = appointmentFactory.Create())
            {
                if (appointment != null)
                {
                    SetSentAppointmentProperties(appointment);
                }
                else
                {
                    notFound = true;
                }
            }

            if (notFound)
            {
                // Find the associated appointment with the GUID, which was converted from meeting since the
                // appointment passed in AppReg handler is differenct one then the one under calendar. The
                // Guid was chosen since we could not use EntryId to find the appointment since it is the
                // old one here since the appointment cannot be saved in AppReg event handler.
                AppointmentItem item = application.Session.GetDefaultFolder(OlDefaultFolders.olFolderCalendar)
                    .Items
                    .Find($"[GUID]='{appointmentId}'") as AppointmentItem;
                using (var appointment = appointmentFactory.Create(item))
                {
                    if (appointment != null)
                    {
                        SetSentAppointmentProperties(appointment);
                        appointment.Save();
                    }
                }
            }
        }

        /// <summary>
        /// Snapshots end time, recurrence state, meeting flag and meeting data as the not-modified
        /// values. HandleMeetingEvent reads these back on later sends.
        /// </summary>
        private void SetSentAppointmentProperties(IOutlookAppointment appointment)
        {
            if (appointment != null)
            {
                appointment.SetNotModifiedEndUtc();
                appointment.SetNotModifiedRecurrenceState();
                appointment.SetNotModifiedIsSysaToMeeting();
                appointment.SetNotModifiedSysaToMeeting();
            }
        }

        /// <summary>
        /// True for a recurring appointment that is being cancelled or was already sent. Example: a
        /// recurring series sent for the first time as MeetingRequest gives false and is created
        /// directly, while a recurring cancellation gives true.
        /// </summary>
        private static bool IsRecurringDeleteOrUpdate(IAppointmentData appointment, MeetingType meetingType)
        {
            return appointment.RecurrenceState != RecurrenceState.NotRecurring && (meetingType == MeetingType.MeetingCancellation || appointment.IsSentSysaToMeeting);
        }

        private async Task<SendMeetingState> CheckMeetingEvent(MeetingItem meetingItem)
        {
            // Checks run in order: the billing key, then the organizer's mail address, then login.
            // A failed login cancels the send, while the other checks only leave it unhandled.
            if (meetingItem == null || meetingItem.BillingInformation != JmKey)
                return SendMeetingState.NotHandled;

            // Check if mail address of the meeting organizer is different from the one of SysaTo user
            var appointment = appointmentFactory.Create();
            if (appointment?.Appointment == null)
                return SendMeetingState.NotHandled;
            if (!appointment.Appointment.IsSameMailAddress)
                return SendMeetingState.NotHandled;

            // Check if the user is valid
            if (!(await authService.Login()))
            {
                return SendMeetingState.Canceled;
            }

            // The appointment is read again after the awaited login. The send proceeds only when
            // it carries meeting data.
            appointment = appointmentFactory.Create();
            return appointment?.Appointment?.MeetingData == null ? SendMeetingState.NotHandled : SendMeetingState.InProgress;
        }

        public async void LogInOut()
        {
            try
            {
                // Toggles the login state. After a login, the subscription dialogs run in the same
                // order as elsewhere: Lite first, then expiry.
                if (!authService.IsLoggedIn)
                {
                    await authService.Login();
                    if (!GetIsLiteDialog())
                    {
                        GetIsExpiredDialog();
                    }
                }
                else
                {
                    authService.Logout();
                }
            }
            catch (Exception exception)
            {
                logger.Log("Login or logout failed", exception);
            }
        }

        #region join.me meeting methods

        /// <summary>
        /// Opens a new appointment window, syncs, then shows the settings flow. Errors from the
        /// settings window produce a technical-error dialog. Validation errors raised outside that
        /// inner try go to the validation handler.
        /// </summary>
        [TraceCall("join.me meeting create")]
        [HandleException("Schedule SysaTo Meeting error")]
        protected virtual async void CreateSysaToMeeting()
        {
            try
            {
                var loggedIn = await authService.Login();

                if (loggedIn && !GetIsLiteDialog() && !GetIsExpiredDialog())
                {
                    // The displayed appointment wrapper is disposed once the settings flow has
                    // been awaited.
                    using (IOutlookAppointment appointment = appointmentFactory.CreateAndDisplay(application))
                    {
                        outlookSyncAgent.SyncNow();
                        try
                        {
                            await ShowMeetingSettingsWindow();
                        }
                        catch (Exception exception)
                        {
                            logger.Log("Error showing settings window in CreateSysaToMeeting flow", exception);
                            dialog.DetailedDialog(resourceManager["TechnicalError_Message"], VistaTaskDialogIcon.Warning,
                                resourceManager["TDialog_GeneralError_Content"]);
                        }
                    }
                }
            }
            catch (ValidationException exception)
            {
                validationExceptionHandler.Handle(exception);
            }
        }

        #endregion

        [TrackStartMeeting]
        protected virtual async void StartSysaToMeeting(IOutlookAppointment appointmentItem, bool fromContextMenu)
        {
            try
            {
                // A failed login ends the call silently, and any exception is only logged.
                if (!(await authService.Login()))
                {
                    return;
                }

                sysatoMeeting.StartMeeting(appointmentItem.Appointment);
            }
            catch (Exception exception)
            {
                logger.Log("Join.me meeting could not be started", exception);
            }
        }

        [HandleException("Remove Join.me Meeting error")]
        protected virtual async void RemoveSysaToMeeting(Meeting meeting)
        {
            IOutlookAppointment appointment = Appointment;

            if (meeting.IsSentSysaToMeeting)
            {
                await sysatoMeeting.CancelMeeting(appointmentFactory);
            }

            TryRemoveSysaToContent();
            // The last two flags are true only for a meeting that was never sent, so a sent
            // meeting keeps that part of its stored info.
            appointment.RemoveSysaToInfo(
                true,
                meeting.IsSentSysaToMeeting == false,
                meeting.IsSentSysaToMeeting == false);

            // Drops the per-appointment settings, so that CurrentMeeting falls back to user
            // settings next time.
            appointmentSettingsFactory.Create(appointment).Clear();

            outlookSyncAgent.SyncNow();

            // Just close the current settings page
            eventAggregator.GetEvent<SettingsCloseEvent>().Publish(true);
        }

        /// <summary>
        /// Regenerates the invitation. It validates, clears earlier content, saves settings, builds
        /// MeetingData, fetches HTML from the service, writes it into the Word editor and stores
        /// the meeting info. objMeeting is null when ShowMeetingSettingsWindow skips the window.
        /// </summary>
        private async void UpdateAppointmentContent(Meeting objMeeting = null)
        {
            var appointment = Appointment;
            try
            {
                if (!appointment.HasAppointment)
                    return;

                // validate
                MeetingValidatorMessage validationMessage =
                    validator.ValidateMore(appointment.Appointment, new[] { ValidatorRule.Create, ValidatorRule.Update });
                // A failure becomes a ValidationException, so it reaches the same handler as other
                // validation errors below.
                if (validationMessage.Status == MeetingValidatorStatus.Failed)
                    throw new ValidationException(validationMessage);

                // Earlier meeting content is cleared before the new HTML goes in. Each branch
                // passes a different flag set: an unsent meeting, a sent meeting, or a plain
                // appointment.
                if (appointment.IsSysaToMeeting && !appointment.IsSentSysaToMeeting)
                {
                    appointment.RemoveSysaToInfo(true, false, true);
                }
                else if (appointment.IsSentSysaToMeeting)
                {
                    appointment.RemoveSysaToInfo(false, false, true);
                }
                else
                {
                    appointment.RemoveSysaToInfo(false, false, false);
                }

                //save local setting
                if (objMeeting != null)
                {
                    // Per-appointment settings are saved first. User-level settings follow and are
                    // updated only when a user settings item exists.
                    var selectedCountryCodes = from pn in objMeeting.PhoneNumbers where pn.Priority select pn.CountryCode;

                    var appointmentSettings = new UserSettings(
                        objMeeting.IsRemember, objMeeting.IncludeAudioDetails,
                        authService.SysaToUser, objMeeting.Mode, selectedCountryCodes);

                    appointmentSettingsFactory.Create(appointment).Save(appointmentSettings);

                    // save user setting
                    if (userSettings.Item == null)
                        return;

                    // The full appointment settings become the user defaults only when remember is
                    // chosen. The remember flag, audio flag and mode are always copied to the item
                    // and saved.
                    if (objMeeting.IsRemember)
                    {
                        userSettings.Save(appointmentSettings);
                    }
                    userSettings.Item.IsRemember = objMeeting.IsRemember;
                    userSettings.Item.IncludeAudioDetails = objMeeting.IncludeAudioDetails;
                    userSettings.Item.Mode = objMeeting.Mode;
                    userSettings.Save(userSettings.Item);
                }
                // Falls back to the meeting rebuilt from stored settings when no meeting was
                // passed in.
                var tempMeeting = objMeeting ?? CurrentMeeting;
                var updatedAppointment = appointment.Appointment;
                // Recurrence data is sent only for recurring appointments and carries just the
                // series end.
                var recurrence = updatedAppointment.RecurrenceState == RecurrenceState.NotRecurring
                    ? null
                    : new RecurrenceData
                    {
                        RecurrenceEndUtc = updatedAppointment.RecurrenceEndUtc
                    };

                var meetingData = new MeetingData
                {
                    Start = updatedAppointment.StartTimeUtc,
                    End = updatedAppointment.EndTimeUtc,
                    RecurrenceState = updatedAppointment.RecurrenceState,
                    RecurrenceData = recurrence
                };

                // The flag is kept as "True" or "False" text and parsed back just below.
                meetingData.IsPersonalUrlBased = tempMeeting.Mode == MeetingMode.Purl ? bool.TrueString : bool.FalseString;

                meetingData.ExcludeAudio = !tempMeeting.IncludeAudioDetails;

                bool isPersonalUrlBased;
                bool.TryParse(meetingData.IsPersonalUrlBased, out isPersonalUrlBased);
                // Viewer code choice: OTC mode with no stored code requests a new one, and a
                // stored code is reused in any mode. Personal-URL mode with no stored code sets
                // none.
                if (!isPersonalUrlBased && tempOTCForUpdate == null)
                {
                    meetingData.TemporaryViewerCode = await service.GetViewerCodeAsync();
                }
                else
                {
                    if (tempOTCForUpdate != null)
                    {
                        meetingData.TemporaryViewerCode = tempOTCForUpdate;
                    }
                }

                if (tempMeeting.IncludeAudioDetails)
                {
                    // Users with their own audio send null regions. Everyone else sends the
                    // country codes of their priority phone numbers.
                    meetingData.ConferenceRegions = authService.SysaToUser.AudioInformation.IsUseOwnAudio
                        ? null
                        : (from pn in tempMeeting.PhoneNumbers
                           where pn.Priority
                           select pn.CountryCode).ToArray();

                    featureTracking.Track(Feature.UI_OUTLOOK_GENERATECONTENT_WITHAUDIO);
                }
                else
                {
                    featureTracking.Track(Feature.UI_OUTLOOK_GENERATECONTENT_WITHOUTAUDIO);
                }

                // Null regions pass, but an empty array does. Example: audio included and no phone
                // number marked priority gives a length of 0 and the template error dialog.
                if (meetingData.ConferenceRegions != null && meetingData.ConferenceRegions.Length == 0)
                {
                    throw new SysaToResponseException(DataError.AssignedDataIsInvalid, null, "Cannot update Appointment because no Conference Regions are set.");
                }

                meetingData.UserEmail = this.authService.SysaToUser.SiteInformation.UserEmail;

                //recalled in case of authorization error
                var meeting = await service.GetMeetingHtmlAsync(meetingData, true);
                var html = meeting.HtmlView;
                // The service signals an expired session with this literal text. The user logs in
                // again, and the request is retried once with a freshly read appointment.
                if (string.Equals(html, "authorization error", StringComparison.OrdinalIgnoreCase))
                {
                    //user logging in jm ui
                    await this.authService.Login();
                    outlookSyncAgent.SyncNow();
                    meeting = await service.GetMeetingHtmlAsync(meetingData, true);
                    html = meeting.HtmlView;
                    appointment = Appointment;//reload
                }

                // A null page, or a second authorization error, is reported through the template
                // error dialog.
                if (html == null || string.Equals(html, "authorization error", StringComparison.OrdinalIgnoreCase))
                {
                    // Service exception, html not successfully generated, throw to be handled by UI, log the error
                    throw new SysaToResponseException(DataError.AssignedDataIsInvalid, null, "Cannot update Appointment because the email content generation was not successful.");
                }

                // The active inspector and its Word editor are wrapped in using blocks, so they
                // are disposed right after the HTML is written.
                using (var wrapperInspector = RcwWrapper.Create(application.ActiveInspector()))
                using (var wrapperEditor = RcwWrapper.Create(wrapperInspector.Value.WordEditor))
                {
                    var inspectorDoc = wrapperEditor.Value as Document;
                    appointment.UpdateSysaToInvitation(inspectorDoc, html);
                }
                // Stores the meeting data and the service-returned location on the appointment
                // after the body is updated.
                appointment.AddSysaToInfo(meetingData, meeting.Location);

                // Save created/deleted items to know later if we update or not
                appointment = Appointment;
                // The appointment is read again to see the sent state. The EntryId recorded is the
                // one read before the update.
                if (appointment.IsSentSysaToMeeting)
                {
                    AppointmentStateManager.EditedAppointments.Add(updatedAppointment.EntryId);
                }
            }
            catch (ValidationException exception)
            {
                validationExceptionHandler.Handle(exception);
            }
            catch (SysaToResponseException exception)
            {
                logger.Log(exception);
                switch (exception.ErrorType)
                {
                    case DataError.OneTimeCodeNotSet:
                        dialog.DetailedDialog(resourceManager["OTC_Retrice_Error_Msg"], VistaTaskDialogIcon.Error, string.Empty);
                        break;
                    case DataError.AssignedDataIsInvalid:
                        dialog.DetailedDialog(resourceManager["Get_Html_Template_Error_Msg"], VistaTaskDialogIcon.Error, resourceManager["Get_Html_Template_MainInsturction"]);
                        break;
                }
            }
            catch (Exception exception)
            {
                // Any other failure is logged and shows the general error dialog with the user's
                // email and the configured base URL.
                logger.Log("Update Appointment exception", exception);
                dialog.GeneralErrorDialog(authService.SysaToUser.SiteInformation.UserEmail, config.BaseSysaToUrl);
            }
            finally
            {
                // Runs on every path, including the early returns above.
                outlookSyncAgent.SyncNow();
            }
        }

        /// <summary>
        /// Reloads service data first, which also rebuilds userSettings, then checks conference
        /// numbers and validates. It then either writes content straight away or opens the settings
        /// window. notRemember forces the window, as conversion of an existing meeting does.
        /// </summary>
        private async Task ShowMeetingSettingsWindow(bool notRemember = false)
        {
            await RefreshServiceData();

            if (!authService.SysaToUser.HasValidConferenceNumbers)
            {
                // No valid access code/conference number, show alert dialog
                dialog.DetailedDialog(resourceManager["TechnicalError_Message"], VistaTaskDialogIcon.Warning, resourceManager["TDialog_GeneralError_Content"]);
                return;
            }

            var appointment = Appointment;
            var validationResult = validator.ValidateOne(appointment.Appointment, ValidatorRule.CreateNew);
            if (validationResult.Status == MeetingValidatorStatus.Failed)
                throw new ValidationException(validationResult);

            // A sent meeting keeps its viewer code for the update. Any other appointment clears
            // the stored code, so a new one is requested.
            if (appointment.HasAppointment && appointment.IsSentSysaToMeeting)
            {
                tempOTCForUpdate = appointment.Appointment.MeetingData.TemporaryViewerCode;
            }
            else
            {
                tempOTCForUpdate = null;
            }

            var meeting = CurrentMeeting;
            var isAudioLineOutdated = meeting.IsAudioLineOutdated;
            // Example: IsOwnConfLine false and one phone code not found makes the access code
            // outdated. With audio included, that shows the window even when settings are
            // remembered.
            var isAccessCodeOutdated = !userSettings.Item.IsOwnConfLine && meeting.NotFoundPhoneNumberCodes.Any();
            var isOwnConferenceOutdated = userSettings.Item.IsOwnConfLine && (meeting.OutdatedOwnConferenceLine != null || meeting.OutdatedAccessCode != null);
            var isAudioDetailOutdated = meeting.IncludeAudioDetails && (isAudioLineOutdated || isAccessCodeOutdated || isOwnConferenceOutdated);

            if (userSettings.Item.IsRemember
                && !isAudioDetailOutdated
                && !notRemember)
            {
                // UpdateAppointmentContent is async void, so this returns before the invitation is
                // written.
                UpdateAppointmentContent();
                return;
            }

            dialog.ShowMeetingSettings(meeting);
        }

        /// <summary>
        /// The profile loads first because the own-audio check below reads it. Product data loads
        /// only for users without their own audio, and settings are rebuilt last.
        /// </summary>
        [HandleException("LoadProduct (AS) error")]
        protected virtual async Task RefreshServiceData()
        {
            // 1. Loading user profile
            this.authService.SysaToUser.SetAudioAndPersonalInfo(await service.LoadProfileAsync());

            // 2. Loading user products
            if (!this.authService.SysaToUser.AudioInformation.IsUseOwnAudio)
            {
                this.authService.SysaToUser.SetAudioAndPersonalInfo(await service.LoadProductAsync());
            }

            // 3. Settings setup
            SetupSettings(authService.SysaToUser);
        }

        /// <summary>
        /// Personal-URL mode is chosen only when one-time codes are off and a personal link exists;
        /// otherwise the mode is OTC. The mode applies only to newly created settings.
        /// </summary>
        private void SetupSettings(ISysaToUser userInfo)
        {
            if (userInfo == null)
            {
                throw new ArgumentNullException("userInfo");
            }

            var meetingMode = MeetingMode.Otc;
            if (!userInfo.AccountInformation.IsUseOneTimeCode && userInfo.AccountInformation.PersonalLink != null)
            {
                meetingMode = MeetingMode.Purl;
            }

            // Settings are keyed by the user's service email. Existing settings keep their choices
            // but get the current email and personal URL, and either way they are saved back.
            userSettings = userSettingsFactory.Create(userInfo.SysatoEmail);
            var settings = userSettings.Load(false);
            if (settings == null)
            {
                settings = new UserSettings(false, true, userInfo, mode: meetingMode);
            }
            else
            {
                settings.UserEmail = userInfo.SiteInformation.UserEmail;
                settings.PersonalUrl = userInfo.AccountInformation.PersonalLink;
            }

            userSettings.Save(settings);
        }

        /// <summary>
        /// True means the caller must stop. A failed renewal stops without any dialog. An expired
        /// account shows the buy dialog or the invited-presenter dialog, depending on IsMahUser.
        /// </summary>
        private bool GetIsExpiredDialog()
        {
            if (authService.SysaToUser.AccountInformation.Subscription == SubsubscriptionStatus.FailedRenewal)
                return true;

            if (authService.SysaToUser.AccountInformation.IsExpired)
            {
                if (authService.SysaToUser.AccountInformation.IsMahUser)
                {
                    dialog.BuySysaToDialog();
                }
                else
                {
                    dialog.InvitedPresenterDialog();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true and shows the plans dialog for Lite subscriptions.
        /// </summary>
        private bool GetIsLiteDialog()
        {
            if (authService.SysaToUser.AccountInformation.SubscriptionType == SubscriptionType.Lite)
            {
                dialog.SeePlansDialog(authService.SysaToUser.AccountInformation.IsMahUser);
                return true;
            }

            return false;
        }

        private void OnUserStateChanged(ISysaToUser sysaToUser)
        {
            // Syncs before reacting to the state. On login the ribbon items are enabled and
            // settings are rebuilt for the new user.
            outlookSyncAgent.SyncNow();
            switch (sysaToUser.UserState)
            {
                case UserState.LoggedIn:
                    outlookRibbon.SetEnabled(true, RibbonItem.CalNewMtg1, RibbonItem.Schedulejoinme, RibbonItem.ApptSplit1);
                    SetupSettings(sysaToUser);
                    outlookRibbon.AuthenticatedTitles(sysaToUser.SiteInformation.UserEmail);
                    break;
                case UserState.Logout:
                    // Clearing the settings means CurrentMeeting and the settings flow need a new
                    // login or refresh before use.
                    userSettings = null;
                    outlookRibbon.UnauthenticatedTitles();
                    break;
                case UserState.AutoUpdate:
                    outlookRibbon.UnauthenticatedTitles();
                    break;
                default:
                    // Any user state besides the three listed throws.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Removes the invitation from the active inspector's document through a freshly read
        /// appointment and returns that call's result.
        /// </summary>
        private bool TryRemoveSysaToContent()
        {
            using (var wrapperInspector = RcwWrapper.Create(application.ActiveInspector()))
            using (var wrapperEditor = RcwWrapper.Create(wrapperInspector.Value.WordEditor))
            {
                var inspectorDoc = wrapperEditor.Value as Document;
                return Appointment.TryRemoveSysaToInvitation(inspectorDoc);
            }
        }
    }
}
