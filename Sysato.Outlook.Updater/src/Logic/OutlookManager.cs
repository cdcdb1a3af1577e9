/*
 * Builds an Outlook launcher from the registry install folder and starts Outlook without waiting
 * for it.
 */
using Sysato.Outlook.Updater.Helper;

namespace Sysato.Outlook.Updater.Logic
{
    public class OutlookManager
    {

        private readonly OutlookManagerProcess outlookProcess;

        public OutlookManager()
        {
            string installationPath = RegistryHelper.GetOutlookInstallationPath();
            // With no registry entry, only the bare file name OUTLOOK.EXE is passed, and the
            // process start resolves it.
            outlookProcess=new OutlookManagerProcess( installationPath == null ? "OUTLOOK.EXE" : string.Format("{0}\\OUTLOOK.EXE",installationPath));
        }

        public void StartOutlook()
        {
            outlookProcess.Invoke( false );
        }
    }
}
