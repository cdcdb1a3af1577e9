/*
 * Starts processes through System.Diagnostics.Process, either from an application path or from
 * full start info, and returns the started Process to the caller.
 */
using System.Diagnostics;
using Sysato.Outlook.Infrastructure.Interfaces;

namespace Sysato.Dependencies
{
    /// <summary>
    /// Executable process abstraction.
    /// </summary>
    public class JmProcess : IProcess
    {
        public Process Start(string appPath)
        {
            return Process.Start(appPath);
        }

        public Process Start(ProcessStartInfo processStartInfo)
        {
            return Process.Start(processStartInfo);
        }
    }
}
