/*
 * Sends create, update and cancel requests for an Outlook appointment to the remote meeting
 * service. Each public operation validates the appointment first, then shows a busy indicator with
 * a localized message and awaits the service call. A finally block closes the indicator whatever
 * the outcome. A Failed validator result becomes a ValidationException before the indicator
 * appears. The operations are virtual so the container's interception can apply the tracking
 * attributes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Sysato.Outlook.Infrastructure.Attributes.FeatureTracking;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Interfaces.Validation;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Utils;

namespace Sysato.Logic
{
    public class SysaToSender : ISysaToSender
    {
        private readonly IBusyIndicator jmBusyIndicator;
        private readonly ISysatoService service;
        private readonly IAppointmentValidator validator;
        private readonly IResourceManager resourceManager;

        public SysaToSender(ISysatoService jmService, IBusyIndicator jmBusyIndicator, IAppointmentValidator validator,
            IResourceManager resourceManager)
        {
            if (jmService == null)
            {
                throw new ArgumentNullException("jmService");
            }
            if (jmBusyIndicator == null)
            {
                throw new ArgumentNullException("jmBusyIndicator");
            }
            if (validator == null)
            {
                throw new ArgumentNullException("validator");
            }
            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }
            this.service = jmService;
            this.jmBusyIndicator = jmBusyIndicator;
            this.validator = validator;
            this.resourceManager = resourceManager;

            //if we don't have a synchronization context
            if (SynchronizationContext.Current == null)
            {
                // DispatcherSynchronizationContext binds to the current thread's dispatcher, so
                // await continuations below resume on the thread that built this object when it
                // had no context.
                SynchronizationContext.SetSynchronizationContext(new DispatcherSynchronizationContext());
            }
        }

        [TrackSendMeeting]
        public virtual async Task<int> SendMeeting(IAppointmentData appointment)
        {
            Shield.EnsureNotNull(appointment, "appointment");

            // Because the method is async, a ValidationException from here is stored in the
            // returned Task rather than thrown to the caller directly. It happens before the try,
            // so the busy indicator is neither shown nor closed.
            ValidateCreate(appointment);

            try
            {
                jmBusyIndicator.ShowUpdateBusyIndicator(resourceManager["SysaToSender_SendingInvitation"]);
                var meetingData = appointment.MeetingData;
                if (meetingData == null)
                {
                    // Missing meeting data is reported as a response parsing error, and the
                    // finally block still closes the indicator that was just shown.
                    throw new SysaToResponseException(DataError.UnableToParseResponse,
                        errorMessage:
                            "The meeting data is empty or null whene plugin would like to send this information to ther join.me service.");
                }
                return await service.CreateSysatoMeetingAsync(meetingData);
            }
            finally 
            {
                // This runs after a result, after a service exception and after the missing-data
                // exception, so the indicator never stays open once shown.
                jmBusyIndicator.Close();
            }
        }

        [TrackCancelMeeting]
        public virtual async Task CancelMeeting(IAppointmentData appointment)
        {
            if (appointment == null)
            {
                throw new ArgumentNullException("appointment");
            }
            // Cancel checks only the meeting id rule, not the full rule set used for create and
            // update.
            ValidateCancel(appointment);
            try
            {
                jmBusyIndicator.ShowUpdateBusyIndicator(resourceManager["SysaToSender_Canceling"]);

                var meetingData = appointment.MeetingData;
                // Anything other than an exception or an occurrence cancels the whole meeting; both
                // cancel a single occurrence of the series.
                if ((appointment.RecurrenceState != RecurrenceState.Exception) &&
                    (appointment.RecurrenceState != RecurrenceState.Occurence))
                {
                    // MeetingId.Value is read only after the HasMeetingId rule has passed in
                    // ValidateCancel.
                    await service.CancelSysatoMeetingAsync(appointment.MeetingId.Value);
                }
                else
                {
                    // The occurrence is identified by its original date, and the series end in UTC
                    // is passed with it.
                    await
                        service.CancelSysatoMeetingOccurrenceAsync(appointment.MeetingId.Value,
                            meetingData.ExceptionOriginalDate.Value, meetingData.RecurrenceData.RecurrenceEndUtc);
                }
            }
            finally
            {
                jmBusyIndicator.Close();
            }
        }

        [TrackUpdateMeeting]
        public virtual async Task SendUpdate(IAppointmentData appointment)
        {
            Shield.EnsureNotNull(appointment, "appointment");

            // Update runs the full rule set and then the meeting id rule, since MeetingId.Value is
            // used below.
            ValidateUpdate(appointment);

            try
            {
                jmBusyIndicator.ShowUpdateBusyIndicator(resourceManager["SysaToSender_Updating"]);

                var meetingData = appointment.MeetingData;
                if (meetingData == null)
                {
                    throw new ArgumentException("Can not update, meeting data is missing.");
                }
                await service.UpdateSysatoMeetingAsync(appointment.MeetingId.Value, meetingData);
            }

            finally
            {
                jmBusyIndicator.Close();
            }
        }

        /// <exception cref="ValidationException" />
        public void ValidateCreate(IAppointmentData appointment)
        {
            Validate(appointment, false);
        }

        /// <exception cref="ValidationException" />
        public void ValidateUpdate(IAppointmentData appointment)
        {
            Validate(appointment, true);
        }

        /// <exception cref="ValidationException" />
        public void ValidateCancel(IAppointmentData appointment)
        {
            // Any status other than Failed lets the cancel go ahead.
            var validateCancel = validator.ValidateOne(appointment, ValidatorRule.HasMeetingId);
            if (validateCancel.Status == MeetingValidatorStatus.Failed)
            {
                throw new ValidationException(validateCancel);
            }
        }

        /// <summary>
        /// Runs the full rule set first, then the meeting id rule only when requested; the first
        /// Failed status throws and stops further checks.
        /// </summary>
        private void Validate(IAppointmentData appointment, bool validateMeetingId)
        {
            var validateMsg = validator.ValidateAll(appointment);
            if (validateMsg.Status == MeetingValidatorStatus.Failed)
            {
                throw new ValidationException(validateMsg);
            }
            if (validateMeetingId)
            {
                var validateMeetingIdMsg = validator.ValidateOne(appointment, ValidatorRule.HasMeetingId);
                if (validateMeetingIdMsg.Status == MeetingValidatorStatus.Failed)
                {
                    throw new ValidationException(validateMeetingIdMsg);
                }
            }
        }
    }
}
