/*
 * Process wrapper for the downloaded installer that runs it with fixed silent, no-restart
 * switches.
 */
namespace Sysato.Outlook.Updater.Logic
{
    public class ExtractExeProcess : ProcessManagerBase
    {
        private readonly string installerPath;

        public ExtractExeProcess( string installerFilePath ) :base( installerFilePath )
        {
            installerPath = installerFilePath;
        }
        public override void AddArgument( string argument )
        {
            // Arguments gets the same fixed switch string whatever value is passed in.
            processInfo.Arguments = string.Format( "/exenoui /qn /norestart" );
        }
    }
}
