using System;
using System.Collections.Generic;
using System.Linq;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Interfaces.Validation;
using Sysato.Outlook.Infrastructure.Models;

namespace Sysato.Logic.Validation
{
    /// <summary>
    /// Runs the appointment rules in their Order; the result is the first Failed message, else the
    /// first SuccessfulWithWarnings message, else a Successful one. Create, Update, CreateNew and
    /// HostingMeetingService name groups of checks.
    /// </summary>
    public class AppointmentValidator : IAppointmentValidator
    {
        private const int MaxSubjectLength = 255;

        /// <summary>
        /// Checks that run only when named, not in ValidateAll.
        /// </summary>
        private static readonly ValidatorRule[] NamedOnly = { ValidatorRule.HasMeetingId, ValidatorRule.CreateNew, ValidatorRule.Update };

        private readonly List<AppointmentRule> rules;
        private readonly Dictionary<ValidatorRule, ValidatorRule[]> groups;

        public AppointmentValidator(IResourceManager resourceManager)
        {
            if (resourceManager == null)
            {
                throw new ArgumentNullException("resourceManager");
            }

            var failed = MeetingValidatorStatus.Failed;
            var warning = MeetingValidatorStatus.SuccessfulWithWarnings;
            // Each rule's Order is its place in this list.
            rules = new List<AppointmentRule>
            {
                new AppointmentRule(resourceManager, ValidatorRule.Subject, failed, a => string.IsNullOrWhiteSpace(a.Subject),
                    "MeetingValidator_EmptySubjectMainInstruction", "MeetingValidator_EmptySubjectContent"),
                new AppointmentRule(resourceManager, ValidatorRule.SubjectLength, failed, a => a.Subject != null && a.Subject.Length > MaxSubjectLength,
                    "MeetingValidator_TooLongSubjectTitle", "MeetingValidator_TooLongSubjectSubTitle"),
                new AppointmentRule(resourceManager, ValidatorRule.Interval, failed, a => a.EndTimeUtc <= a.StartTimeUtc,
                    "MeetingValidator_DateDifferenceTitle", "MeetingValidator_DateDifferenceSubTitle"),
                // A series counts as past only when its last occurrence has ended.
                new AppointmentRule(resourceManager, ValidatorRule.Past, failed, a => (a.RecurrenceEndUtc ?? a.EndTimeUtc) <= DateTime.UtcNow,
                    "MeetingValidator_PastMainIstruction", "MeetingValidator_PastContent"),
                // A sent meeting that had already ended can't be moved to a later time.
                new AppointmentRule(resourceManager, ValidatorRule.SentSysaToMeetingInPast, failed, a => a.IsSentSysaToMeeting && a.NotModifiedEndUtc <= DateTime.UtcNow,
                    "TDialog_Detailed_Past_MainIstruction", "TDialog_Detailed_Past_Content"),
                new AppointmentRule(resourceManager, ValidatorRule.HasMeetingId, failed, a => !a.MeetingId.HasValue,
                    "MeetingValidator_MainInstruction", "TechnicalError_Message"),
                // A sent meeting turned from single to recurring, or back, can't follow at the
                // service; the error offers a copy of it as a new meeting.
                new AppointmentRule(resourceManager, ValidatorRule.NeedShowCategorySetting, failed, a => a.IsSentSysaToMeeting && a.NotModifiedRecurrenceState.HasValue
                    && (a.NotModifiedRecurrenceState == RecurrenceState.NotRecurring) != (a.RecurrenceState == RecurrenceState.NotRecurring),
                    "MeetingValidator_RecurringNotSupportedActionTitle", "MeetingValidator_RecurringNotSupportedActionSubTitle"),
                // A series that becomes a meeting carries it to every occurrence.
                new AppointmentRule(resourceManager, ValidatorRule.AddSysaToToRecurringMaster, warning, a => a.RecurrenceState == RecurrenceState.Master && IsAdded(a),
                    "MeetingValidator_RecurringMainIstruction", "MeetingValidator_RecurringContent"),
                // Converting one occurrence converts its series, whose changed occurrences are reset.
                new AppointmentRule(resourceManager, ValidatorRule.AddSysaToToRecurringOccurrence, warning, a => (a.RecurrenceState == RecurrenceState.Occurence
                    || a.RecurrenceState == RecurrenceState.Exception) && IsAdded(a),
                    "MeetingValidator_ConversionWarningTitle", "MeetingValidator_ConversionWarningSubTitle"),
                // Only the organizer may make an appointment a meeting, and only the account that
                // sent a meeting may change it.
                new AppointmentRule(resourceManager, ValidatorRule.CreateNew, failed, a => !a.IsSameMailAddress,
                    "TDialog_OtherUser_MainInstruction", "TDialog_OtherUser_Content"),
                new AppointmentRule(resourceManager, ValidatorRule.Update, failed, a => a.IsSentSysaToMeeting && !a.IsSameUserCreatedAppointment,
                    "TDialog_OtherUser_MainInstruction", "TDialog_OtherUser_Content")
            };
            for (var i = 0; i < rules.Count; i++)
            {
                rules[i].Order = i;
            }

            groups = new Dictionary<ValidatorRule, ValidatorRule[]>
            {
                { ValidatorRule.Create, new[] { ValidatorRule.Interval, ValidatorRule.Past } },
                { ValidatorRule.Update, new[] { ValidatorRule.Update, ValidatorRule.SentSysaToMeetingInPast } },
                { ValidatorRule.CreateNew, new[] { ValidatorRule.CreateNew, ValidatorRule.Past } },
                { ValidatorRule.HostingMeetingService, new[] { ValidatorRule.Past } }
            };
        }

        /// <summary>
        /// Every check a send needs; the meeting id is checked only for updates and cancellations.
        /// </summary>
        public MeetingValidatorMessage ValidateAll(IAppointmentData appointmentItem)
        {
            return Validate(appointmentItem, rules.Where(r => !NamedOnly.Contains(r.Rule)));
        }

        public MeetingValidatorMessage ValidateOne(IAppointmentData appointmentItem, ValidatorRule rule)
        {
            return ValidateMore(appointmentItem, rule);
        }

        public MeetingValidatorMessage ValidateMore(IAppointmentData appointmentItem, params ValidatorRule[] rules)
        {
            var names = rules.SelectMany(r => groups.ContainsKey(r) ? groups[r] : new[] { r });
            return Validate(appointmentItem, this.rules.Where(r => names.Contains(r.Rule)));
        }

        private static bool IsAdded(IAppointmentData appointment)
        {
            return appointment.IsSysaToMeeting && !appointment.NotModifiedIsSysaToMeeting;
        }

        private static MeetingValidatorMessage Validate(IAppointmentData appointment, IEnumerable<IAppointmentRule> selected)
        {
            var messages = selected.OrderBy(r => r.Order).Select(r => r.Validate(appointment)).ToList();
            return messages.FirstOrDefault(m => m.Status == MeetingValidatorStatus.Failed)
                ?? messages.FirstOrDefault(m => m.Status == MeetingValidatorStatus.SuccessfulWithWarnings)
                ?? new MeetingValidatorMessage();
        }

        /// <summary>
        /// One check: when it finds the appointment at fault, it gives its status with the title
        /// and message of its resource keys.
        /// </summary>
        private class AppointmentRule : IAppointmentRule
        {
            private readonly IResourceManager resourceManager;
            private readonly MeetingValidatorStatus status;
            private readonly Func<IAppointmentData, bool> isBroken;
            private readonly string titleKey;
            private readonly string messageKey;

            public AppointmentRule(IResourceManager resourceManager, ValidatorRule rule, MeetingValidatorStatus status, Func<IAppointmentData, bool> isBroken, string titleKey, string messageKey)
            {
                this.resourceManager = resourceManager;
                Rule = rule;
                this.status = status;
                this.isBroken = isBroken;
                this.titleKey = titleKey;
                this.messageKey = messageKey;
            }

            public ValidatorRule Rule { get; private set; }

            public int Order { get; set; }

            public MeetingValidatorMessage Validate(IAppointmentData appointmentItem)
            {
                if (!isBroken(appointmentItem))
                {
                    return new MeetingValidatorMessage { ValidatorRule = Rule };
                }
                return new MeetingValidatorMessage { Status = status, ValidatorRule = Rule, Title = resourceManager[titleKey], Message = resourceManager[messageKey] };
            }
        }
    }
}
