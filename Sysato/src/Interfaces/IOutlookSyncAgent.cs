/*
 * Disposable contract for starting, stopping and forcing button state syncing.
 */
using System;

namespace Sysato.Interfaces
{
    public interface IOutlookSyncAgent : IDisposable
    {
        void StartButtonStateSync();
        void StopButtonStateSync();
        void SyncNow();
    }
}
