/*
 * Base for launching an external program. The constructor fills a ProcessStartInfo with the file
 * name, subclasses adjust arguments and settings through the virtual hooks, and Invoke starts a
 * process from that shared start info, so hooks must be called before Invoke.
 */
using System.Diagnostics;

namespace Sysato.Outlook.Updater.Logic
{

    public abstract class ProcessManagerBase
    {
        private readonly string processName;
        protected readonly ProcessStartInfo processInfo;

        protected string ProcessName
        {
            get { return processName; }
        }

        protected ProcessManagerBase ( string procName )
        {
            processName = procName;
            processInfo = new ProcessStartInfo(){FileName = processName};
        }

        public virtual void AddArgument( string arg )
        {

        }

        public virtual void SetAdditionalSettings()
        {
            processInfo.WindowStyle = ProcessWindowStyle.Maximized;
            processInfo.LoadUserProfile =true;
            // With UseShellExecute off, the file is started directly and not through the shell.
            processInfo.UseShellExecute=false;
            processInfo.CreateNoWindow=false;

        }


        public void Invoke( bool isWaitable )
        {
            using(Process proc = new Process()
            {
                StartInfo = processInfo
            })
            {
                proc.Start();
                // Without waiting, the Process object is disposed at once while the started
                // program keeps running.
                if(!isWaitable) return;
                // WaitForInputIdle throws if the started program has no graphical message loop.
                proc.WaitForInputIdle();
                proc.WaitForExit(  );
            }
        }
    }
}
