/*
 * Turns meeting validation failures into warning dialogs. A rule that has an entry in
 * customActionDictionary gets a dialog with an extra action button, and the stored action runs
 * when the dialog call returns true. Any other rule gets a plain detailed dialog.
 * ValidationException input is logged at high priority before it is shown, while a bare
 * MeetingValidatorMessage is shown without logging. Only NeedShowCategorySetting has a custom
 * action: it copies the current appointment for display and then publishes ConvertToSysaToEvent
 * with a null payload.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Events;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Resources;
using Microsoft.Practices.Prism.PubSubEvents;
using Office = Microsoft.Office.Interop.Outlook;
namespace Sysato.Outlook
{
    public class ValidationErrorHandler : IValidationErrorHandler
    {
        /// <summary>
        /// Filled once in the constructor and keyed by ValidatorRule; a rule with no entry falls
        /// through to the plain dialog in both Handle overloads.
        /// </summary>
        private readonly Dictionary<ValidatorRule, CustomAction> customActionDictionary; 
        private class CustomAction
        {
            internal Action Action { get; set; }
            internal string ActionName { get; set; }
        }
        private readonly IOutlookAppointmentFactory appointmentFactory;
        private readonly ISysaToDialog dialog;
        private readonly ILogger logger;
        private readonly Office._Application application;
        private readonly IEventAggregator eventAggregator;

        public ValidationErrorHandler(IOutlookAppointmentFactory appointmentFactory, ISysaToDialog dialog, ILogger logger, IEventAggregator eventAggregator, 
            Office._Application application)
        {
            this.appointmentFactory = appointmentFactory;
            this.dialog = dialog;
            this.logger = logger;
            this.application = application;
            this.eventAggregator = eventAggregator;
            customActionDictionary = new Dictionary<ValidatorRule, CustomAction>
            {
                 {ValidatorRule.NeedShowCategorySetting, new CustomAction {Action = () =>
                 {
                      // The copy is made and displayed before the event is published, and the
                      // event carries no payload.
                      appointmentFactory.CopyCurrentAppointmentAndDisplay(); 
                      eventAggregator.GetEvent<ConvertToSysaToEvent>().Publish(null);
                 }, ActionName = Resources.Resources.Schedule_Meeting}},
            };
        }

        /// <summary>
        /// Handles the specified exception.
        /// </summary>
        /// <param name="ex">The exception.</param>
        public void Handle(ValidationException ex)
        {
            // On this path the log entry is written by the public HandleWithCustomAction overload,
            // so each exception is logged exactly once on either branch.
            if (customActionDictionary.ContainsKey(ex.MeetingValidator.ValidatorRule))
            {
                var action = customActionDictionary[ex.MeetingValidator.ValidatorRule];
                HandleWithCustomAction(ex, action.Action, action.ActionName);
                return;
            }
            logger.Log(ex.Message, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            dialog.DetailedDialog(ex.MeetingValidator.Message, TaskDialogInterop.VistaTaskDialogIcon.Warning, ex.MeetingValidator.Title);
        }

        /// <summary>
        /// Handles the specified validator message.
        /// </summary>
        /// <param name="validatorMessage">The validator message.</param>
        public void Handle([NotNull]MeetingValidatorMessage validatorMessage)
        { 
            if (customActionDictionary.ContainsKey(validatorMessage.ValidatorRule))
            {
                var action = customActionDictionary[validatorMessage.ValidatorRule];
                HandleWithCustomAction(validatorMessage, action.Action, action.ActionName);
                return;
            }
            // No logging happens here, unlike the exception overload, because there is no
            // exception message to record.
            dialog.DetailedDialog(validatorMessage.Message, TaskDialogInterop.VistaTaskDialogIcon.Warning, validatorMessage.Title);
        }

        /// <summary>
        /// Handles the exception with a custom action.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <param name="action">The action.</param>
        /// <param name="actionName">Name of the action.</param>
        public void HandleWithCustomAction(ValidationException ex, Action action, string actionName)
        {
            // Logs the exception message first, then passes the exception's MeetingValidator to
            // the private overload, which shows the dialog.
            logger.Log(ex.Message, Microsoft.Practices.Prism.Logging.Category.Exception, Microsoft.Practices.Prism.Logging.Priority.High);
            HandleWithCustomAction(ex.MeetingValidator, action, actionName);
        }

        private void HandleWithCustomAction(MeetingValidatorMessage validatorMessage, Action action, string actionName)
        {
            // A null action or an empty action name throws before any dialog is shown.
            if (action == null)
            {
                throw new ArgumentException("Value cannot be empty.", "action");
            }
            if (string.IsNullOrEmpty(actionName))
            {
                throw new ArgumentException("Value cannot be empty.", "actionName");
            }
            // The action runs only when DetailedDialogWithAction returns true; when it returns
            // false, the handler does nothing more.
            if (dialog.DetailedDialogWithAction(validatorMessage.Message, actionName, TaskDialogInterop.VistaTaskDialogIcon.Warning, validatorMessage.Title) && action != null)
            {
                action();
            }
        }
    }
}
