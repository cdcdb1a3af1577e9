/*
 * Update step that closes, or else kills, every running Outlook process.
 */
using System.Diagnostics;

namespace Sysato.Outlook.Updater.Logic
{
    public class StopOutlookProcess : IUpdateProcess
    {
        public void Run()
        {
            Trace.WriteLine("Stop Outlook process");
            OutlookManagerProcess.Kill();
        }
    }
}
