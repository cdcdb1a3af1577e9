/*
 * Update step that runs the downloaded installer from the given folder with silent switches and
 * blocks until it exits.
 */
using System.Diagnostics;

namespace Sysato.Outlook.Updater.Logic
{
    public class UpdateProcess : IUpdateProcess
    {
        private readonly string installerFolder;

        public UpdateProcess(string installerFolderPath)
        {
            installerFolder = installerFolderPath;
        }

        public void Run()
        {
           Trace.WriteLine("Updating");
            // This file name must match the one under which UpdaterViewModel saves the download.
            string fullPath = string.Format( "{0}\\joinmesetup.exe",installerFolder );               
            ExtractExeProcess extractExeProcess = new ExtractExeProcess( fullPath );
            extractExeProcess.AddArgument( string.Empty );
            // These settings turn off shell execution and load the user profile, and they must be
            // applied before the blocking Invoke.
            extractExeProcess.SetAdditionalSettings();
            extractExeProcess.Invoke( true );

            Trace.WriteLine("Updated");
        }
    }
}
