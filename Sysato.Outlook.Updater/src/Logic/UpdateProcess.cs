using System.Diagnostics;

namespace Sysato.Outlook.Updater.Logic
{
    public class UpdateProcess : IUpdateProcess
    {
        private readonly string path;

        public UpdateProcess(string installerPath)
        {
            path = installerPath;
        }

        public void Run()
        {
           Trace.WriteLine("Updating");
            string fullPath = string.Format( "{0}\\joinmesetup.exe",path );               
            ExtractExeProcess extractExeProcess = new ExtractExeProcess( fullPath );
            extractExeProcess.AddArgument( string.Empty );
            extractExeProcess.SetAdditionalSettings();
            extractExeProcess.Invoke( true );

            Trace.WriteLine("Updated");
        }
    }
}
