/*
 * Handles a ValidationException, optionally offering a named custom action, or a
 * MeetingValidatorMessage produced by validation.
 */
using System;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IValidationErrorHandler
    {
        void Handle(ValidationException ex);
        void HandleWithCustomAction(ValidationException ex, Action action, string actionName);
        void Handle(MeetingValidatorMessage validatorMessage);
    }
}
