/*
 * Wraps Outlook appointment items in IOutlookAppointment objects. The item can be passed in
 * directly, taken from an inspector or the active inspector, be the single selected calendar
 * entry, be a newly created meeting, or be a copy of the open meeting. Every route ends in
 * GetOutlookAppointment, which resolves the wrapper from the Unity container and overrides the
 * item, the authenticated user and the shared validator. CreateAndDisplay runs the hosting-service
 * validation before showing the new meeting. The copy route carries over times, attendees, subject
 * and attachments before displaying the copy. State-info objects are built separately, without the
 * container.
 */
using System;
using System.IO;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Interfaces.Validation;
using Sysato.Outlook.Infrastructure.Models;
using Microsoft.Office.Interop.Outlook;
using Microsoft.Practices.Unity;
using Document = Microsoft.Office.Interop.Word.Document;
using Exception = System.Exception;

namespace Sysato.Outlook
{
    public class OutlookAppointmentFactory : IOutlookAppointmentFactory
    {
        private readonly IAuthenticateService authService;
        private readonly IAppointmentValidator validator;
        /// <summary>
        /// Used only to resolve IOutlookAppointment, with the per-call dependency overrides in
        /// GetOutlookAppointment.
        /// </summary>
        private readonly IUnityContainer container;
        /// <summary>
        /// Supplies the active inspector and creates items for the parameterless methods;
        /// CreateByCalendar and CreateAndDisplay use the application passed to them instead.
        /// </summary>
        private readonly _Application application;
        private readonly ILogger logger;

        public OutlookAppointmentFactory(IAuthenticateService authService, IAppointmentValidator validator, IUnityContainer container, _Application application, ILogger logger)
        {
            this.authService = authService;
            this.validator = validator;
            this.container = container;
            this.application = application;
            this.logger = logger;
        }

        /// <summary>
        /// A null item gives null instead of a wrapper.
        /// </summary>
        public IOutlookAppointment Create(AppointmentItem appointmentItem)
        {
            if (appointmentItem == null)
            {
                return null;
            }

            return GetOutlookAppointment(appointmentItem);
        }

        /// <summary>
        /// Returns null both for a null inspector and for an inspector whose current item is not an
        /// appointment.
        /// </summary>
        public IOutlookAppointment Create(Inspector containingInspector)
        {
            var appointmentItem = GetAppointmentItem(containingInspector);
            if (appointmentItem == null)
            {
                return null;
            }

            return GetOutlookAppointment(appointmentItem);
        }

        public IOutlookAppointment Create()
        {
            // ActiveInspector yields null when no item window is open; the wrapper stays scoped to
            // this block, so it is disposed even on the early null result.
            using (var inspector = RcwWrapper.Create(application.ActiveInspector()))
            {
                return inspector.Value == null ? null : Create(inspector.Value);
            }
        }

        /// <summary>
        /// Works only when exactly one item is selected in the active explorer; zero or several
        /// selected items give null, as does a single item that is not an appointment.
        /// </summary>
        public IOutlookAppointment CreateByCalendar(_Application outlookApp)
        {
            using (var activeexplorer = RcwWrapper.Create(outlookApp.ActiveExplorer()))
            {
                using (var selection = RcwWrapper.Create(activeexplorer.Value.Selection))
                {
                    var selectedItems = selection.Value;
                    if (selectedItems.Count != 1)
                    {
                        return null;
                    }

                    // Outlook collections are 1-based, so index 1 is the only selected item.
                    var appointmentItem = selectedItems[1] as AppointmentItem;
                    return appointmentItem == null ? null : GetOutlookAppointment(appointmentItem);
                }
            }
        }

        public IOutlookAppointment CreateAndDisplay(_Application outlookApp)
        {
            // The new item is turned into a meeting before any times are set.
            var newItem = (AppointmentItem)outlookApp.CreateItem(OlItemType.olAppointmentItem);
            newItem.MeetingStatus = OlMeetingStatus.olMeeting;

            CalendarView activeCalendarView = null;

            // Reading the current view can throw; the failure is logged and the item keeps its
            // default start and end.
            try
            {
                activeCalendarView = outlookApp.ActiveExplorer().CurrentView as CalendarView;
            }
            catch (Exception ex)
            {
                logger.Log("Unable to get the active explorer's current view as calendarview", ex);
            }

            // The cast yields null for any non-calendar view, and then the selected time range is
            // not applied.
            if (activeCalendarView != null)
            {
                newItem.Start = activeCalendarView.SelectedStartTime;
                newItem.End = activeCalendarView.SelectedEndTime;
            }

            // Validation runs on the built wrapper before display; a Failed status throws
            // ValidationException, so the new item is never displayed.
            var appointment = GetOutlookAppointment(newItem);
            var result = validator.ValidateOne(appointment.Appointment, ValidatorRule.HostingMeetingService);

            if (result.Status == MeetingValidatorStatus.Failed)
            {
                throw new ValidationException(result);
            }

            newItem.Display();

            return appointment;
        }

        /// <summary>
        /// Returns null when no inspector is open; otherwise it builds a new meeting from the
        /// inspector's appointment, shows it and returns its wrapper.
        /// </summary>
        public IOutlookAppointment CopyCurrentAppointmentAndDisplay()
        {
            using (var inspector = RcwWrapper.Create(application.ActiveInspector()))
            {
                if (inspector.Value == null)
                {
                    return null;
                }

                // The inspector's current item may not be an appointment, and then nothing is copied.
                var sourceAppointment = GetAppointmentItem(inspector.Value);
                if (sourceAppointment == null)
                {
                    return null;
                }

                var destinationItem = application.CreateItem(OlItemType.olAppointmentItem) as AppointmentItem;
                destinationItem.MeetingStatus = OlMeetingStatus.olMeeting;
                // Both times depend only on the source's end. A source ending in an hour copies
                // its start and end, even if it started earlier; a source that ended yesterday
                // leaves the new item's defaults.
                destinationItem.Start = sourceAppointment.End > DateTime.Now ? sourceAppointment.Start : destinationItem.Start;
                destinationItem.End = sourceAppointment.End > DateTime.Now ? sourceAppointment.End : destinationItem.End;
                var attendeeSeparatorIndex = sourceAppointment.RequiredAttendees.IndexOf(';');
                // Without a ';' the required attendees are cleared. Otherwise the text from the
                // first ';' onward is kept, separator included, so "A; B; C" becomes "; B; C".
                destinationItem.RequiredAttendees = attendeeSeparatorIndex < 0 ? string.Empty : sourceAppointment.RequiredAttendees.Substring(attendeeSeparatorIndex);
                destinationItem.OptionalAttendees = sourceAppointment.OptionalAttendees;
                destinationItem.Subject = $"Copy of - {sourceAppointment.Subject}";

                // Attachments are added before the wrapper is built and the item displayed; any
                // failure there is logged, not thrown.
                CopyAttachments(sourceAppointment, destinationItem);

                var appointment = GetOutlookAppointment(destinationItem);
                destinationItem.Display();

                return appointment;
            }
        }

        /// <summary>
        /// Copies the whole Word body of the source inspector through the clipboard into the
        /// destination item's inspector editor; any error is logged and swallowed.
        /// </summary>
        private void CopyBody(Inspector sourceInspector, AppointmentItem currentAppointment, AppointmentItem appointmentItem)
        {
            try
            {
                using (var sourceMeetingWordEditor = RcwWrapper.Create(sourceInspector.WordEditor))
                using (var destinationInspector = RcwWrapper.Create(appointmentItem.GetInspector))
                using (var destinationMeetingWordEditor = RcwWrapper.Create(destinationInspector.Value.WordEditor))
                {
                    var sourceDocument = sourceMeetingWordEditor.Value as Document;
                    var destinationDocument = destinationMeetingWordEditor.Value as Document;

                    // Passing Type.Missing for both range bounds makes Range cover the entire
                    // document.
                    object objMissing = Type.Missing;

                    sourceDocument.Range(ref objMissing, ref objMissing).Copy();
                    destinationDocument.Range(ref objMissing, ref objMissing).Paste();
                }
            }
            catch (Exception ex)
            {
                this.logger.Log("Error copying meeting body from one meeting to an other", ex);
            }
        }

        /// <summary>
        /// Outlook only adds attachments from files, so each source attachment is saved to disk and
        /// then added to the destination item.
        /// </summary>
        private void CopyAttachments(AppointmentItem currentAppointment, AppointmentItem appointmentItem)
        {
            try
            {
                using (var currentAppointmentAttachments = RcwWrapper.Create(currentAppointment.Attachments))
                {
                    var existingAttachments = currentAppointmentAttachments.Value;

                    // No attachments means no temp folder is created.
                    if (existingAttachments == null || existingAttachments.Count < 1)
                    {
                        return;
                    }

                    // A fresh GUID-named folder under the temp path keeps these files apart from
                    // those of other copies.
                    var tempDirectoryFolderPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

                    Directory.CreateDirectory(tempDirectoryFolderPath);
                    // Attachments are 1-based, so the loop runs from 1 through Count inclusive.
                    for (int i = 1; i <= existingAttachments.Count; i++)
                    {
                        // Each attachment has its own try, so one failure is logged and the rest
                        // are still copied.
                        try
                        {
                            var attachment = existingAttachments[i];
                            var fullFileName = Path.Combine(tempDirectoryFolderPath, attachment.FileName);
                            attachment.SaveAsFile(fullFileName);
                            appointmentItem.Attachments.Add(fullFileName, attachment.Type, Type.Missing, Type.Missing);
                        }
                        catch (System.Exception ex)
                        {
                            this.logger.Log("Could not add attachment to the meeting copy", ex);
                        }
                    }

                    // The folder is removed recursively only after every file has been added to
                    // the destination.
                    if (Directory.Exists(tempDirectoryFolderPath))
                    {
                        Directory.Delete(tempDirectoryFolderPath, true);
                    }
                }
            }
            catch (Exception ex)
            {
                this.logger.Log("Error copying attachemnts from one meeting to an other", ex);
            }
        }

        /// <summary>
        /// Returns null for a null inspector or a non-appointment current item.
        /// </summary>
        public IOutlookAppointmentStateInfo CreateStateInfo(Inspector inspector)
        {
            if (inspector == null)
            {
                return null;
            }

            var currentItem = inspector.CurrentItem as AppointmentItem;
            return currentItem == null ? null : GetOutlookAppointmentStateInfo(currentItem);
        }

        public IOutlookAppointmentStateInfo CreateStateInfo()
        {
            using (var inspector = RcwWrapper.Create(application.ActiveInspector()))
            {
                return inspector.Value == null ? null : CreateStateInfo(inspector.Value);
            }
        }

        /// <summary>
        /// Unlike the appointment wrapper, state info is constructed directly with the current user
        /// rather than resolved from the container.
        /// </summary>
        private IOutlookAppointmentStateInfo GetOutlookAppointmentStateInfo(AppointmentItem appointmentItem)
        {
            return new OutlookAppointmentStateInfo(appointmentItem, authService.SysaToUser);
        }

        private AppointmentItem GetAppointmentItem(Inspector containingInspector)
        {
            if (containingInspector == null)
            {
                return null;
            }

            return containingInspector.CurrentItem as AppointmentItem;
        }

        /// <summary>
        /// The overrides make the container inject this item, the authenticated user and this
        /// factory's validator into the resolved IOutlookAppointment.
        /// </summary>
        private IOutlookAppointment GetOutlookAppointment(AppointmentItem appointmentItem)
        {
            return container.Resolve<IOutlookAppointment>(new DependencyOverrides {
                { typeof(AppointmentItem), appointmentItem },
                { typeof(ISysaToUser), authService.SysaToUser },
                { typeof(IAppointmentValidator), validator }
            });
        }
    }
}
