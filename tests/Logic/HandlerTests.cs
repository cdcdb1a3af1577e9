/*
 * Tests the call handlers that LogicModule wires through Unity interception. Target is registered
 * with policy injection over a virtual-method interceptor, so each virtual member runs inside the
 * handlers its attribute selects. The tests call those members and read what reached the Logger
 * fake and a tracking fake of their own. Registering that tracking fake replaces the one
 * LogicSetup registered, so Track calls land on this test's fake.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Attributes.FeatureTracking;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces.Logic;
using Xunit;

namespace Sysato.Tests.Logic
{
    /// <summary>
    /// The call handlers that LogicModule registers, on members intercepted by the container.
    /// </summary>
    public class HandlerTests
    {
        private readonly LogicSetup setup = new LogicSetup();
        private readonly Fake<IFeatureTracking> tracking = new Fake<IFeatureTracking>();
        private readonly Target target;

        public HandlerTests()
        {
            setup.Container.RegisterInstance(tracking.Object);
            // The virtual-method interceptor builds a subclass of Target, so only virtual members
            // can be intercepted. PolicyInjectionBehavior picks the handlers from each member's
            // attributes.
            setup.Container.RegisterType<Target>(new InterceptionBehavior<PolicyInjectionBehavior>(), new Interceptor<VirtualMethodInterceptor>());
            target = setup.Get<Target>();
        }

        [Fact]
        public async Task SwallowedExceptionIsLoggedAndGivesTheValueThatFits()
        {
            // The attribute's fallback 7 fits the int result and is returned. The empty-string
            // fallback of DoesNotFit does not fit, so the result is default(int), 0.
            Assert.Equal(7, target.Fits());
            Assert.Equal(0, target.DoesNotFit());
            target.Void();
            // For Task<bool> the fallback true becomes the task's result, since the exception only
            // surfaces inside the awaited task.
            Assert.True(await target.Async());
            await target.AsyncVoid();

            // Each handled member logs its attribute message once, in call order, with the caught
            // exception as the second argument.
            Assert.Equal(new[] { "fits", "unfit", "void", "async", "async void" }, setup.Logger.Args("Log").Select(a => a[0]));
            Assert.All(setup.Logger.Args("Log"), a => Assert.IsType<InvalidOperationException>(a[1]));
        }

        [Fact]
        public async Task ExceptionIsRethrownAsTheNamedType()
        {
            // A type as the attribute's second argument makes the handler throw that type with the
            // attribute message, keeping the caught exception as InnerException; async members
            // fault their task with it.
            var thrown = Assert.Throws<AppointmentException>(() => target.Wrap());
            var thrownAsync = await Assert.ThrowsAsync<AppointmentException>(() => target.WrapAsync());

            Assert.Equal("wrap", thrown.Message);
            Assert.IsType<InvalidOperationException>(thrownAsync.InnerException);
            // Both failures are logged before the wrapped exception is thrown.
            Assert.Equal(2, setup.Logger.Args("Log").Length);
        }

        [Theory]
        [InlineData("Schedule", "UI_OUTLOOK_NEWITEM", Feature.UI_OUTLOOK_NEWITEM)]
        [InlineData("Schedule", "jm_schedule_meeting", null)]
        [InlineData("Start", true, Feature.UI_OUTLOOK_STARTMEETING_CONTEXT_MENU)]
        [InlineData("Start", false, Feature.UI_OUTLOOK_STARTMEETING_APPOINTMENT)]
        public void FeatureIsTrackedWhenTheMemberRuns(string member, object argument, Feature? feature)
        {
            // Reflection lets each data row name the member; the single argument is passed as
            // object.
            typeof(Target).GetMethod(member).Invoke(target, new[] { argument });

            // The rows show TrackFeature tracking the Feature whose name equals the argument and
            // nothing for an argument that matches none, while TrackStartMeeting picks the
            // context-menu or appointment feature from its bool.
            Assert.Equal(feature.HasValue ? new object[] { feature.Value } : new object[0], tracking.Args("Track").Select(a => a[0]));
        }

        [Fact]
        public void TraceLogsEntryAndExit()
        {
            target.Traced();

            // Only Debug entries are counted: one on entry and one on exit.
            Assert.Equal(2, setup.Logger.Args("Log").Count(a => Equals(a[1], Category.Debug)));
        }

        /// <summary>
        /// Every member is public virtual so the interceptor's subclass can override it; each body
        /// throws or does nothing, to drive one handler.
        /// </summary>
        public class Target
        {
            [HandleException("fits", 7)]
            public virtual int Fits()
            {
                throw new InvalidOperationException();
            }

            [HandleException("unfit", "")]
            public virtual int DoesNotFit()
            {
                throw new InvalidOperationException();
            }

            [HandleException("void")]
            public virtual void Void()
            {
                throw new InvalidOperationException();
            }

            [HandleException("async", true)]
            public virtual async Task<bool> Async()
            {
                // The yield makes the method return an unfinished task first, so the exception
                // reaches the handler through the task, not from the call itself.
                await Task.Yield();
                throw new InvalidOperationException();
            }

            [HandleException("async void")]
            public virtual async Task AsyncVoid()
            {
                await Task.Yield();
                throw new InvalidOperationException();
            }

            [HandleException("wrap", typeof(AppointmentException))]
            public virtual string Wrap()
            {
                throw new InvalidOperationException();
            }

            [HandleException("wrap async", typeof(AppointmentException))]
            public virtual async Task WrapAsync()
            {
                await Task.Yield();
                throw new InvalidOperationException();
            }

            [TrackFeature]
            public virtual void Schedule(string featureId)
            {
            }

            [TrackStartMeeting]
            public virtual void Start(bool fromContextMenu)
            {
            }

            [TraceCall("trace")]
            public virtual void Traced()
            {
            }
        }
    }
}
