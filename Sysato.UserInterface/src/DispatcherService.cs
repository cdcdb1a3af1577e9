using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.UserInterface
{
    /// <summary>
    /// Runs the dialogs' work on the Dispatcher of the thread that created this instance, so it
    /// must be created on the UI thread.
    /// </summary>
    public class DispatcherService : IDispatcherService
    {
        private readonly Dispatcher dispatcher;

        public DispatcherService()
        {
            this.dispatcher = Dispatcher.CurrentDispatcher;
        }

        /// <summary>
        /// Returns when the action has run (at once on the dispatcher's own thread), and its
        /// exception reaches the caller.
        /// </summary>
        public void Dispatch(Action action)
        {
            if (this.dispatcher.CheckAccess())
            {
                action();
                return;
            }

            this.DispatchWithResult(() =>
            {
                action();
                return true;
            }).GetAwaiter().GetResult();
        }

        public Task<TResult> DispatchWithResult<TResult>(Func<TResult> func)
        {
            var completion = new TaskCompletionSource<TResult>();
            this.dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                try
                {
                    completion.SetResult(func());
                }
                catch (Exception ex)
                {
                    completion.SetException(ex);
                }
            }));

            return completion.Task;
        }
    }
}
