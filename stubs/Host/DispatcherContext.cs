// Host example: the synchronization context of Outlook's UI thread, which posts to its
// Dispatcher (Mono's WindowsBase has no DispatcherSynchronizationContext).
using System.Threading;
using System.Windows.Threading;

namespace SysatoHost
{
    public class DispatcherContext : SynchronizationContext
    {
        private readonly Dispatcher dispatcher;

        public DispatcherContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback callback, object state)
        {
            dispatcher.BeginInvoke(DispatcherPriority.Normal, callback, state);
        }

        public override void Send(SendOrPostCallback callback, object state)
        {
            dispatcher.Invoke(DispatcherPriority.Normal, callback, state);
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
