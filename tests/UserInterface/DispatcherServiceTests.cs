/*
 * Checks DispatcherService against a thread that runs a dispatcher loop. The service is created on
 * that thread, and work is then sent from the test thread. Dispatch is expected to run work on the
 * creating thread, including nested calls, and to rethrow failures directly. DispatchWithResult
 * returns a task that carries either the result or the failure.
 */
using System;
using System.Threading;
using System.Windows.Threading;
using Sysato.UserInterface;
using Xunit;

namespace Sysato.Tests.UserInterface
{
    public class DispatcherServiceTests
    {
        [Fact]
        public void RunsTheWorkOnTheCreatingThreadAndHandsBackItsResult()
        {
            DispatcherService service = null;
            var ready = new ManualResetEventSlim();
            var uiThread = new Thread(() =>
            {
                service = new DispatcherService();
                ready.Set();
                // Pumps the new thread's dispatcher queue until shutdown. IsBackground lets the
                // process exit with the loop still running.
                Dispatcher.Run();
            }) { IsBackground = true };
            uiThread.Start();
            ready.Wait();

            Thread ranOn = null;
            // The inner Dispatch is already on the UI thread, and it must still complete rather
            // than block.
            service.Dispatch(() => service.Dispatch(() => ranOn = Thread.CurrentThread));
            Assert.Same(uiThread, ranOn);
            Assert.Same(uiThread, service.DispatchWithResult(() => Thread.CurrentThread).Result);
            Assert.Throws<InvalidOperationException>(() => service.Dispatch(() => { throw new InvalidOperationException(); }));
            var failed = service.DispatchWithResult<int>(() => { throw new InvalidOperationException(); });
            // Wait wraps the task's failure in AggregateException, so the original exception is
            // its inner one.
            Assert.IsType<InvalidOperationException>(Assert.Throws<AggregateException>(() => failed.Wait()).InnerException);
        }
    }
}
