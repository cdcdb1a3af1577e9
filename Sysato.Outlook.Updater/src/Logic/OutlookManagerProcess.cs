/*
 * Process wrapper for Outlook that keeps the start-info defaults, since its SetAdditionalSettings
 * does nothing. It also offers a static shutdown of every running Outlook instance.
 */
using System;
using System.Diagnostics;

namespace Sysato.Outlook.Updater.Logic
{
    public class OutlookManagerProcess : ProcessManagerBase
    {
        public OutlookManagerProcess( string procName ) : base( procName )
        {}

        public override void SetAdditionalSettings()
        {}

        public static void Kill()
        {
            try
            {
                Process[] processes = Process.GetProcessesByName("Outlook");
                foreach ( Process process in processes )
                {
                    using(process)
                    {
                        // Each Outlook process first gets a close request for its main window and
                        // up to five seconds to exit. Only one still running after that is killed.
                        // Any exception ends the loop and is only traced.
                        process.CloseMainWindow();
                        process.WaitForExit(5000);
                        if(!process.HasExited)
                        {
                            process.Kill();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                Trace.WriteLine(string.Format("Outlook kill exception occured: {0}",ex));
            }
        }
    }
}
