/*
 * Runs the user-facing meeting actions (start, validate, create, update, cancel) and turns their
 * failures into logged errors and dialogs instead of exceptions for the caller. Create, Update and
 * Cancel share one shape. Each builds an appointment wrapper from the factory, calls the sender,
 * and maps each exception type to the validation handler or to HandleException. Its finally block
 * removes the appointment's entry id from the static AppointmentStateManager.EditedAppointments
 * and disposes the wrapper. StartMeeting asks the service for start data, then either shows a
 * download dialog or launches an installed client, depending on whether a client path is known.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace Sysato.Logic
{
    public class SysaToMeeting : ISysatoMeeting
    {
        private readonly ISysatoConfig config;
        private readonly ISysaToSystemInfo systemInfo;
        private readonly ISysatoService service;
        private readonly ISysaToSender sender;
        private readonly ISysaToDialog dialog;
        private readonly IResourceManager resourceManager;
        private readonly ILogger logger;
        private readonly IValidationErrorHandler validationExceptionHandler;

        public SysaToMeeting(
            ISysatoConfig config,
            ISysaToSystemInfo systemInfo,
            ISysatoService service,
            ISysaToSender sender,
            ISysaToDialog dialog,
            IResourceManager resourceManager,
            ILogger logger,
            IValidationErrorHandler validationExceptionHandler)
        {
            // All eight dependencies are required; a null one fails construction at once rather
            // than at first use.
            if (config == null) throw new ArgumentNullException("config");
            if (systemInfo == null) throw new ArgumentNullException("systemInfo");
            if (service == null) throw new ArgumentNullException("service");
            if (sender == null) throw new ArgumentNullException("sender");
            if (dialog == null) throw new ArgumentNullException("dialog");
            if (resourceManager == null) throw new ArgumentNullException("resourceManager");
            if (logger == null) throw new ArgumentNullException("logger");
            if (validationExceptionHandler == null) throw new ArgumentNullException("validationExceptionHandler");

            this.config = config;
            this.systemInfo = systemInfo;
            this.service = service;
            this.sender = sender;
            this.dialog = dialog;
            this.resourceManager = resourceManager;
            this.logger = logger;
            this.validationExceptionHandler = validationExceptionHandler;
        }

        /// <summary>
        /// Returns no task, so callers cannot await it or see its errors; every outcome shows only
        /// through logs and dialogs.
        /// </summary>
        public async void StartMeeting(Outlook.Infrastructure.Interfaces.Logic.IAppointmentData appointment)
        {
            // An appointment without a meeting id has nothing to start and is skipped without any
            // message.
            if (!appointment.MeetingId.HasValue)
            {
                return;
            }

            try
            {
                var result = await this.service.StartMeetingAsync(appointment.MeetingId.Value, appointment.MeetingData.IsPersonalUrlBased, appointment.MeetingData.TemporaryViewerCode);
                // The site URL comes from config and overwrites the service value; it is the base
                // of the download link built in StartSysaToMeeting.
                result.SysaToSiteUrl = this.config.BaseSysaToUrl;
                // A failure inside StartSysaToMeeting, such as a process that cannot start, is
                // caught by the general clause below and shows the start-error warning.
                this.StartSysaToMeeting(result);
            }
            catch (DataServiceException e)
            {
                // Service errors get the technical-error dialog with an error icon; every other
                // exception gets the start-error warning.
                this.logger.Log(e);
                dialog.DetailedDialog(resourceManager["TechnicalError_Message"], TaskDialogInterop.VistaTaskDialogIcon.Error, string.Empty);
            }
            catch (Exception e)
            {
                this.logger.Log("Start meeting error", e);
                this.dialog.DetailedDialog(this.resourceManager["TDialog_StartError_MainInstruction"], TaskDialogInterop.VistaTaskDialogIcon.Warning, this.resourceManager["TDialog_StartError_Content"]);
            }
        }

        /// <summary>
        /// Returns true only when every check that applies passes. A ValidationException goes to
        /// the validation handler, while any other exception is logged and shows the sending error.
        /// In both cases the result is false.
        /// </summary>
        public bool ValidateMeeting(Outlook.Infrastructure.Interfaces.Logic.IAppointmentData appointment, Outlook.Infrastructure.Enums.MeetingType meetingType)
        {
            try
            {
                // An already sent meeting saved as MeetingRequest is checked as an update and then also as a
                // create; both checks must pass.
                if (appointment.IsSentSysaToMeeting && meetingType == Outlook.Infrastructure.Enums.MeetingType.MeetingRequest)
                {
                    this.sender.ValidateUpdate(appointment);
                }

                // Meeting types other than request and cancellation match no case and pass with no
                // check, so they return true.
                switch (meetingType)
                {
                    case Outlook.Infrastructure.Enums.MeetingType.MeetingRequest:
                        this.sender.ValidateCreate(appointment);
                        break;
                    case Outlook.Infrastructure.Enums.MeetingType.MeetingCancellation:
                        this.sender.ValidateCancel(appointment);
                        break;
                }

            }
            catch (ValidationException validationException)
            {
                this.validationExceptionHandler.Handle(validationException);
                return false;
            }
            catch (Exception exception)
            {
                this.logger.Log("Error handling Item Send", exception);
                dialog.DetailedDialog(resourceManager["Unsuccesful_Sending"], TaskDialogInterop.VistaTaskDialogIcon.Error, string.Empty);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns what SendMeeting returns on success, and -1 after any handled failure.
        /// </summary>
        public async Task<int> CreateMeeting(IOutlookAppointmentFactory appointmentFactory)
        {
            // Declared before the try so the finally block can clean up; they stay null when the
            // factory or the Appointment getter throws.
            IOutlookAppointment outlookAppointment = null;
            Outlook.Infrastructure.Interfaces.Logic.IAppointmentData appointment = null;

            try
            {
                outlookAppointment = appointmentFactory.Create();
                appointment = outlookAppointment.Appointment;
                return await this.sender.SendMeeting(appointment);
            }
            catch (SysaToResponseException responseException)
            {
                // Response errors and data-service errors both end in HandleException, so the
                // expired-meeting check applies to each.
                this.HandleException(responseException);
            }
            catch (ValidationException validationException)
            {
                this.validationExceptionHandler.Handle(validationException);
            }
            catch (DataServiceException dataServiceException)
            {
                this.HandleException(dataServiceException);
            }
            catch (AggregateException aggregateException)
            {
                // Inner exceptions that are not DataServiceException reach HandleException wrapped
                // in one, so they are logged and show the generic error. Returning true marks every
                // inner exception as handled.
                aggregateException.Handle(x =>
                {
                    this.HandleException(x as DataServiceException ?? new DataServiceException(x.Message, innerException: x));

                    return true;
                });
            }
            catch (Exception exception)
            {
                this.logger.Log("Error handling Item Send", exception);
                dialog.DetailedDialog(resourceManager["Unsuccesful_Sending"], TaskDialogInterop.VistaTaskDialogIcon.Error, string.Empty);
            }
            finally
            {
                // Runs on success and on failure, so the appointment never stays marked as edited.
                // The null and Count checks skip Remove when nothing was created or the shared
                // collection is empty.
                if (appointment != null && AppointmentStateManager.EditedAppointments != null && AppointmentStateManager.EditedAppointments.Count != 0)
                {
                    AppointmentStateManager.EditedAppointments.Remove(appointment.EntryId);
                }

                if (outlookAppointment != null)
                {
                    // The wrapper is disposed here in every path, including when sending failed.
                    outlookAppointment.Dispose();
                }
            }

            // Reached only after one of the catch clauses handled an error.
            return -1;
        }

        /// <summary>
        /// Same flow and error mapping as CreateMeeting, without a result value.
        /// </summary>
        public async Task UpdateMeeting(IOutlookAppointmentFactory appointmentFactory)
        {
            IOutlookAppointment outlookAppointment = null;
            Outlook.Infrastructure.Interfaces.Logic.IAppointmentData appointment = null;
            try
            {
                outlookAppointment = appointmentFactory.Create();
                appointment = outlookAppointment.Appointment;
                await this.sender.SendUpdate(appointment);
            }
            catch (SysaToResponseException responseException)
            {
                this.HandleException(responseException);
            }
            catch (ValidationException validationException)
            {
                this.validationExceptionHandler.Handle(validationException);
            }
            catch (DataServiceException dataServiceException)
            {
                this.HandleException(dataServiceException);
            }
            catch (AggregateException aggregateException)
            {
                // Each inner exception is handled and marked done, so the AggregateException does
                // not propagate.
                aggregateException.Handle(x =>
                {
                    this.HandleException(x as DataServiceException ?? new DataServiceException(x.Message, innerException: x));

                    return true;
                });
            }
            catch (Exception exception)
            {
                this.logger.Log("Error handling Item Send", exception);
                dialog.DetailedDialog(resourceManager["Unsuccesful_Sending"], TaskDialogInterop.VistaTaskDialogIcon.Error, string.Empty);
            }
            finally
            {
                if (appointment != null && AppointmentStateManager.EditedAppointments != null && AppointmentStateManager.EditedAppointments.Count != 0)
                {
                    AppointmentStateManager.EditedAppointments.Remove(appointment.EntryId);
                }

                if (outlookAppointment != null)
                {
                    outlookAppointment.Dispose();
                }
            }
        }

        /// <summary>
        /// Same flow as UpdateMeeting, but the sender cancels the meeting; the finally block still
        /// runs after the early return.
        /// </summary>
        public async Task CancelMeeting(IOutlookAppointmentFactory appointmentFactory)
        {
            IOutlookAppointment outlookAppointment = null;
            Outlook.Infrastructure.Interfaces.Logic.IAppointmentData appointment = null;
            try
            {
                outlookAppointment = appointmentFactory.Create();
                appointment = outlookAppointment.Appointment;
                await this.sender.CancelMeeting(appointment);
                return;
            }
            catch (SysaToResponseException responseException)
            {
                this.HandleException(responseException);
            }
            catch (ValidationException validationException)
            {
                this.validationExceptionHandler.Handle(validationException);
            }
            catch (DataServiceException dataServiceException)
            {
                this.HandleException(dataServiceException);
            }
            catch (AggregateException aggregateException)
            {
                aggregateException.Handle(x =>
                {
                    this.HandleException(x as DataServiceException ?? new DataServiceException(x.Message, innerException: x));

                    return true;
                });
            }
            catch (Exception exception)
            {
                this.logger.Log("Error handling Item Send", exception);
                dialog.DetailedDialog(resourceManager["Unsuccesful_Sending"], TaskDialogInterop.VistaTaskDialogIcon.Error, string.Empty);
            }
            finally
            {
                if (appointment != null && AppointmentStateManager.EditedAppointments != null && AppointmentStateManager.EditedAppointments.Count != 0)
                {
                    AppointmentStateManager.EditedAppointments.Remove(appointment.EntryId);
                }

                if (outlookAppointment != null)
                {
                    outlookAppointment.Dispose();
                }
            }
        }

        /// <summary>
        /// An empty client path means the download route. The download link joins the site URL
        /// directly to Download.aspx, so the configured base URL needs its own trailing separator.
        /// The link carries the one-time login ticket, download ticket and viewer code, and the
        /// dialog also gets the service session id.
        /// </summary>
        private void StartSysaToMeeting(StartMeetingResult startMeeting)
        {
            if (string.IsNullOrEmpty(this.systemInfo.SysaToRegistryPath))
            {
                string downloadUrl = $"{startMeeting.SysaToSiteUrl}Download.aspx?oneTimeLoginTicket={startMeeting.OneTimeLoginTicket}&ticket={startMeeting.DownloadTicket}&code={startMeeting.ViewerCode}&webdownload=true";
                logger.Log(string.Format("Start join.me meeting with client download. Download site is: {0}", startMeeting.SysaToSiteUrl), Microsoft.Practices.Prism.Logging.Category.Info, Microsoft.Practices.Prism.Logging.Priority.None);
                dialog.DownloadDialog(downloadUrl, service.SessionId);
                return;
            }

            // UseShellExecute lets the OS start the client from its path, with the sticky URL
            // passed as the -url argument.
            var processStartInfo = new ProcessStartInfo(this.systemInfo.SysaToRegistryPath, $"-url {startMeeting.StickyUrl}") { UseShellExecute = true };
            // The client's folder is put in front of the process Path, which keeps its other folders.
            Environment.SetEnvironmentVariable("Path", Path.GetDirectoryName(this.systemInfo.SysaToRegistryPath) + Path.PathSeparator + Environment.GetEnvironmentVariable("Path"));
            logger.Log(string.Format("Start join.me meeting with installed client. join.me path is: {0} argument: {1}", processStartInfo.FileName, processStartInfo.Arguments), Microsoft.Practices.Prism.Logging.Category.Info, Microsoft.Practices.Prism.Logging.Priority.None);

            Process.Start(processStartInfo);
        }

        /// <summary>
        /// Accepts null; only the exit-point id check guards against it.
        /// </summary>
        private void HandleException(DataServiceException exception)
        {
            // Logging happens first, even for a null exception.
            this.logger.Log(exception);

            // One exit-point id in the error result selects the expired-meeting warning. Any other
            // id, or a missing error result, falls through to the generic sending error.
            if (exception != null && exception.ErrorResult != null && exception.ErrorResult.ExitPointId == 101101101404L)
            {
                dialog.DetailedDialog(resourceManager["Unsuccesful_Sending_ExpiredMeeting"], TaskDialogInterop.VistaTaskDialogIcon.Warning, resourceManager["Unsuccesful_Sending_ExpiredMeetingTitle"]);
                return;
            }

            dialog.DetailedDialog(resourceManager["Unsuccesful_Sending"], TaskDialogInterop.VistaTaskDialogIcon.Error, string.Empty);
        }
    }
}
