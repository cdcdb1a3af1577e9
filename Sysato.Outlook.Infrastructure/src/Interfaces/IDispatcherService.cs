/*
 * Runs an action, or a function whose result comes back as a Task, through a dispatcher.
 */
using System;
using System.Threading.Tasks;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IDispatcherService
    {
        void Dispatch(Action action);
        Task<TResult> DispatchWithResult<TResult>(Func<TResult> func);
    }
}
