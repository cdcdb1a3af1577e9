/*
 * Turns a failed validation result into an exception. The result's Message becomes the exception
 * message, and the whole result is kept for callers.
 */
using System;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Outlook.Infrastructure.Exceptions
{
    /// <summary>
    /// A failed validation, carrying the validator's message.
    /// </summary>
    public class ValidationException : Exception
    {
        public ValidationException(MeetingValidatorMessage meetingValidator)
            : base(meetingValidator.Message)
        {
            MeetingValidator = meetingValidator;
        }

        public MeetingValidatorMessage MeetingValidator { get; private set; }
    }
}
