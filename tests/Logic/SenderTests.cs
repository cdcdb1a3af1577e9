/*
 * Tests ISysaToSender resolved from LogicSetup, and SysaToEventBuffer built directly over a sender
 * fake. The sender tests check the service call each send or cancel makes, and that tracking is
 * recorded. They also check that the busy indicator opens only for valid appointments and closes
 * even when the service fails. The buffer tests check what a buffered event hands to the sender,
 * how a failed send ends the buffer's task, and that clearing drops what is pending.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Sysato.Logic;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.FeatureTracking;
using Xunit;
using static Sysato.Tests.Logic.LogicSetup;

namespace Sysato.Tests.Logic
{
    public class SenderTests
    {
        private readonly LogicSetup setup = new LogicSetup();

        [Fact]
        public async Task SendMeetingCreatesItAtTheServiceAndIsTracked()
        {
            // The meeting id returned by SendMeeting comes from this answer, which the fake wraps
            // in a finished Task<int>.
            setup.Service.On("CreateSysatoMeetingAsync", a => 42);

            var id = await setup.Get<ISysaToSender>().SendMeeting(Appointment().Object);

            Assert.Equal(42, id);
            // The resource fake answers with keys, so the indicator text is the resource key
            // itself.
            Assert.Equal(new[] { "SysaToSender_SendingInvitation" }, setup.Busy.Args("ShowUpdateBusyIndicator").Single());
            Assert.Single(setup.Busy.Args("Close"));
            Assert.Equal(Feature.UI_OUTLOOK_SENDMEETING, ((TrackingData)setup.Tracking.Args("Track").Single()[0]).Event.Feature);
        }

        [Fact]
        public async Task InvalidMeetingIsNotSentAndOpensNoIndicator()
        {
            var sender = setup.Get<ISysaToSender>();

            // An empty subject fails with the Subject rule. An appointment that was never sent has
            // no MeetingId answer, so SendUpdate fails with HasMeetingId.
            var created = await Assert.ThrowsAsync<ValidationException>(() => sender.SendMeeting(Appointment().With("Subject", "").Object));
            var updated = await Assert.ThrowsAsync<ValidationException>(() => sender.SendUpdate(Appointment().Object));

            Assert.Equal(ValidatorRule.Subject, created.MeetingValidator.ValidatorRule);
            Assert.Equal(ValidatorRule.HasMeetingId, updated.MeetingValidator.ValidatorRule);
            // Validation fails before the indicator opens and before any service call.
            Assert.Empty(setup.Busy.Args("ShowUpdateBusyIndicator"));
            Assert.Empty(setup.Service.Args("CreateSysatoMeetingAsync"));
        }

        [Fact]
        public async Task FailingServiceCallStillClosesTheIndicator()
        {
            // The answer throws inside the fake's Intercept, so the failure happens during the
            // service call itself.
            setup.Service.On("UpdateSysatoMeetingAsync", a => { throw new DataServiceException("down"); });

            await Assert.ThrowsAsync<DataServiceException>(() => setup.Get<ISysaToSender>().SendUpdate(Sent(Appointment()).Object));

            // The indicator is closed exactly once although the update failed.
            Assert.Single(setup.Busy.Args("Close"));
        }

        [Theory]
        [InlineData(RecurrenceState.NotRecurring, "CancelSysatoMeetingAsync")]
        [InlineData(RecurrenceState.Master, "CancelSysatoMeetingAsync")]
        [InlineData(RecurrenceState.Exception, "CancelSysatoMeetingOccurrenceAsync")]
        [InlineData(RecurrenceState.Occurence, "CancelSysatoMeetingOccurrenceAsync")]
        public async Task CancelCancelsTheMeetingOrOneOccurrence(RecurrenceState state, string call)
        {
            var original = DateTime.UtcNow;
            var data = new MeetingData { ExceptionOriginalDate = original, RecurrenceData = new RecurrenceData() };

            // Per the rows, non-recurring meetings and recurrence masters cancel the whole
            // meeting, while exceptions and single occurrences cancel one occurrence.
            await setup.Get<ISysaToSender>().CancelMeeting(Sent(Appointment(), 9).With("RecurrenceState", state).With("MeetingData", data).Object);

            // The meeting id is the first argument of whichever cancel call the row names.
            Assert.Equal(9, setup.Service.Args(call).Single()[0]);
            Assert.Single(setup.Busy.Args("Close"));
        }

        [Fact]
        public void CancelWithoutMeetingIdFailsValidation()
        {
            // ValidateCancel is synchronous and throws for an appointment with no MeetingId
            // answer.
            Assert.Throws<ValidationException>(() => setup.Get<ISysaToSender>().ValidateCancel(Appointment().Object));
        }

        [Theory]
        [InlineData(MeetingType.MeetingRequest, "SendUpdate")]
        [InlineData(MeetingType.MeetingCancellation, "CancelMeeting")]
        public async Task BufferedEventIsSentAfterTheDelay(MeetingType type, string call)
        {
            var sender = new Fake<ISysaToSender>();
            var sentData = new MeetingData();

            // Awaiting the buffer's task waits until the event has been handed on. The row's
            // MeetingType picks SendUpdate or CancelMeeting.
            await new SysaToEventBuffer(sender.Object).BufferEventForDelayedSending(Sent(Appointment(), 5).With("NotModifiedMeetingData", sentData).Object, type);

            // The sender gets an appointment carrying the buffered MeetingId 5 and the very
            // NotModifiedMeetingData instance given.
            var snapshot = (IAppointmentData)sender.Args(call).Single()[0];
            Assert.Equal(5, snapshot.MeetingId);
            Assert.Same(sentData, snapshot.NotModifiedMeetingData);
        }

        [Fact]
        public async Task FailedBufferedSendFailsTheBuffersTask()
        {
            var sending = new TaskCompletionSource<bool>();
            // SendUpdate returns a task the test finishes by hand, so the send stays pending as
            // long as the test wants.
            var sender = new Fake<ISysaToSender>().On("SendUpdate", a => sending.Task);

            var buffered = new SysaToEventBuffer(sender.Object).BufferEventForDelayedSending(Sent(Appointment()).Object, MeetingType.MeetingRequest);
            await Task.Delay(1500);
            // While the send is still pending, the buffer's task must still be open.
            Assert.False(buffered.IsCompleted);
            sending.SetException(new DataServiceException("down"));

            // The send's exception is passed on through the buffer's task.
            await Assert.ThrowsAsync<DataServiceException>(() => buffered);
        }

        [Fact]
        public async Task ClearBufferDropsPendingEvents()
        {
            var sender = new Fake<ISysaToSender>();
            var buffer = new SysaToEventBuffer(sender.Object);

            var pending = buffer.BufferEventForDelayedSending(Sent(Appointment()).Object, MeetingType.MeetingRequest);
            // Clearing right after buffering lets the pending task finish without SendUpdate ever
            // being called.
            buffer.ClearBuffer();
            await pending;

            Assert.Empty(sender.Args("SendUpdate"));
        }
    }
}
