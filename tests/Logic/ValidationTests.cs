/*
 * Table-driven tests of AppointmentValidator. Each case starts from a fresh baseline appointment
 * from Appointment(), changes it with a chain of With overrides, and states the expected status,
 * the rule that breaks and the title. ValidateAll runs every check; ValidateMore runs only the
 * rules it is given. In ValidateMore the rules are parsed from comma-separated names. One fact
 * pins the precedence: the first failing check wins over later failures and over warnings.
 */
using System;
using System.Collections.Generic;
using Sysato.Logic.Validation;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;
using Xunit;
using static Sysato.Tests.Logic.LogicSetup;

namespace Sysato.Tests.Logic
{
    public class ValidationTests
    {
        /// <summary>
        /// Computed once, when the class is first used: a moment one day before then. Cases built
        /// on it are still in the past when they run.
        /// </summary>
        private static readonly DateTime Past = DateTime.UtcNow.AddDays(-1);

        /// <summary>
        /// xUnit creates a new class instance per test, so each test gets its own validator, built
        /// over the resources mock from a new LogicSetup.
        /// </summary>
        private readonly AppointmentValidator validator = new AppointmentValidator(new LogicSetup().Resources.Object);

        /// <summary>
        /// Each row is (arrange, expected rule, expected status, expected title). A null title
        /// marks a passing appointment, and for those rows the rule is not compared.
        /// </summary>
        public static IEnumerable<object[]> Sends()
        {
            var failed = MeetingValidatorStatus.Failed;
            var warning = MeetingValidatorStatus.SuccessfulWithWarnings;
            yield return Case(a => a, ValidatorRule.Unknown, MeetingValidatorStatus.Successful, null);
            yield return Case(a => a.With("Subject", " "), ValidatorRule.Subject, failed, "MeetingValidator_EmptySubjectMainInstruction");
            // A 256-character subject is expected to break SubjectLength, not Subject.
            yield return Case(a => a.With("Subject", new string('s', 256)), ValidatorRule.SubjectLength, failed, "MeetingValidator_TooLongSubjectTitle");
            // Only the end is moved, to now; the start stays at the baseline value, and the pair
            // is expected to break Interval.
            yield return Case(a => a.With("EndTimeUtc", DateTime.UtcNow), ValidatorRule.Interval, failed, "MeetingValidator_DateDifferenceTitle");
            // A one-hour meeting that ended a day ago breaks Past.
            yield return Case(a => a.With("StartTimeUtc", Past.AddHours(-1)).With("EndTimeUtc", Past), ValidatorRule.Past, failed, "MeetingValidator_PastMainIstruction");
            // Same past times as the row above, but the series ends nine days ahead, so the
            // appointment passes instead of failing Past.
            yield return Case(a => a.With("RecurrenceEndUtc", DateTime.UtcNow.AddDays(9)).With("StartTimeUtc", Past.AddHours(-1)).With("EndTimeUtc", Past),
                ValidatorRule.Unknown, MeetingValidatorStatus.Successful, null);
            yield return Case(a => Sent(a).With("NotModifiedEndUtc", Past), ValidatorRule.SentSysaToMeetingInPast, failed, "TDialog_Detailed_Past_MainIstruction");
            // A sent meeting that was not recurring and is now a recurring master fails with
            // NeedShowCategorySetting.
            yield return Case(a => Sent(a).With("NotModifiedRecurrenceState", RecurrenceState.NotRecurring).With("RecurrenceState", RecurrenceState.Master),
                ValidatorRule.NeedShowCategorySetting, failed, "MeetingValidator_RecurringNotSupportedActionTitle");
            // Recurrence cases for a meeting of the service only warn: the status is
            // SuccessfulWithWarnings, not Failed.
            yield return Case(a => a.With("IsSysaToMeeting", true).With("RecurrenceState", RecurrenceState.Master),
                ValidatorRule.AddSysaToToRecurringMaster, warning, "MeetingValidator_RecurringMainIstruction");
            yield return Case(a => a.With("IsSysaToMeeting", true).With("RecurrenceState", RecurrenceState.Exception),
                ValidatorRule.AddSysaToToRecurringOccurrence, warning, "MeetingValidator_ConversionWarningTitle");
            yield return Case(a => Sent(a).With("RecurrenceState", RecurrenceState.Occurence), ValidatorRule.Unknown, MeetingValidatorStatus.Successful, null);
            // Only named: a meeting without id, or of another organizer, still passes a send.
            yield return Case(a => a.With("IsSameMailAddress", false), ValidatorRule.Unknown, MeetingValidatorStatus.Successful, null);
        }

        [Theory]
        [MemberData(nameof(Sends))]
        public void ValidateAllGivesTheBrokenRule(Func<Fake<IAppointmentData>, Fake<IAppointmentData>> arrange, ValidatorRule rule, MeetingValidatorStatus status, string title)
        {
            // arrange gets a new baseline on every run, so no row sees another row's overrides.
            var message = validator.ValidateAll(arrange(Appointment()).Object);

            Assert.Equal(status, message.Status);
            Assert.Equal(title, message.Title);
            // Passing rows expect a null title, so only failing or warning rows check the rule and
            // require a message body.
            if (title != null)
            {
                Assert.Equal(rule, message.ValidatorRule);
                Assert.NotNull(message.Message);
            }
        }

        [Fact]
        public void FirstFailureInOrderWinsOverLaterOnesAndOverWarnings()
        {
            // Four overrides, each meant to break a different check: recurring master (warning),
            // interval and empty subject. Subject is expected to be reported.
            var appointment = Appointment().With("IsSysaToMeeting", true).With("RecurrenceState", RecurrenceState.Master)
                .With("EndTimeUtc", DateTime.UtcNow).With("Subject", "");

            Assert.Equal(ValidatorRule.Subject, validator.ValidateAll(appointment.Object).ValidatorRule);

            // The return value is dropped, so these extra overrides rely on With changing
            // appointment in place.
            appointment.With("IsSentSysaToMeeting", true).With("IsSameUserCreatedAppointment", false);
            // AddSysaToToRecurringMaster only yields a warning here, so the later Update failure
            // is what comes back.
            var message = validator.ValidateMore(appointment.Object, ValidatorRule.AddSysaToToRecurringMaster, ValidatorRule.Update);
            Assert.Equal(ValidatorRule.Update, message.ValidatorRule);
        }

        public static IEnumerable<object[]> Named()
        {
            yield return Case(a => a.With("MeetingId", null), ValidatorRule.HasMeetingId, MeetingValidatorStatus.Failed, "HasMeetingId");
            // HostingMeetingService reports the Past rule. The empty subject goes unreported
            // because Subject is not among the named checks.
            yield return Case(a => a.With("Subject", "").With("EndTimeUtc", Past), ValidatorRule.Past, MeetingValidatorStatus.Failed, "HostingMeetingService");
            // The Create,Update pair reports Interval for an end at now.
            yield return Case(a => a.With("Subject", "").With("EndTimeUtc", DateTime.UtcNow), ValidatorRule.Interval, MeetingValidatorStatus.Failed, "Create,Update");
            yield return Case(a => Sent(a).With("IsSameUserCreatedAppointment", false), ValidatorRule.Update, MeetingValidatorStatus.Failed, "Create,Update");
            yield return Case(a => a.With("IsSameMailAddress", false), ValidatorRule.CreateNew, MeetingValidatorStatus.Failed, "CreateNew");
            // Neither the empty subject nor the other creator breaks CreateNew or Update, so the
            // result is Successful with rule Unknown.
            yield return Case(a => a.With("Subject", "").With("IsSameUserCreatedAppointment", false), ValidatorRule.Unknown, MeetingValidatorStatus.Successful, "CreateNew,Update");
        }

        [Theory]
        [MemberData(nameof(Named))]
        public void ValidateMoreRunsOnlyTheNamedChecks(Func<Fake<IAppointmentData>, Fake<IAppointmentData>> arrange, ValidatorRule rule, MeetingValidatorStatus status, string names)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException on a name that is not
            // a ValidatorRule member, so row strings must match members exactly, with no spaces.
            var rules = Array.ConvertAll(names.Split(','), n => (ValidatorRule)Enum.Parse(typeof(ValidatorRule), n));

            var message = validator.ValidateMore(arrange(Appointment()).Object, rules);

            Assert.Equal(status, message.Status);
            Assert.Equal(rule, message.ValidatorRule);
        }

        /// <summary>
        /// Packs a row in the parameter order of both theories, which MemberData needs.
        /// </summary>
        private static object[] Case(Func<Fake<IAppointmentData>, Fake<IAppointmentData>> arrange, ValidatorRule rule, MeetingValidatorStatus status, string text)
        {
            return new object[] { arrange, rule, status, text };
        }
    }
}
