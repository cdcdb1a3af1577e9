/*
 * Starts a process from a path or a ProcessStartInfo, returning the Process.
 */
using System.Diagnostics;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IProcess
    {
        Process Start(string appPath);
        Process Start(ProcessStartInfo processStartInfo);
    }
}
