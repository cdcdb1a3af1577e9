namespace Sysato.Outlook.Updater.Logic
{
    public class ExtractExeProcess : ProcessManagerBase
    {
        private readonly string updaterFolder;

        public ExtractExeProcess( string updaterFolderPath ) :base( updaterFolderPath )
        {
            updaterFolder = updaterFolderPath;
        }
        public override void AddArgument( string argument )
        {
            processInfo.Arguments = string.Format( "/exenoui /qn /norestart" );
        }
    }
}
