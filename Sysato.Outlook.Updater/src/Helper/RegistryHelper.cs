/*
 * Reads the Outlook install folder from the machine-wide App Paths registry entry for OUTLOOK.EXE.
 * Both methods query the same key and return null when the key or its Path value is absent.
 */
using Microsoft.Win32;

namespace Sysato.Outlook.Updater.Helper
{
    public static class RegistryHelper
    {
        private const string registryBaseKey=@"Software\Microsoft\Windows\CurrentVersion\App Paths";

        public static string GetOutlookInstallationPath()
        {
            string registryPath=string.Format( @"{0}\OUTLOOK.EXE",registryBaseKey );

            return Registry.LocalMachine.OpenSubKey( registryPath )?.GetValue( "Path" )?.ToString();
        }

        public static string GetOPInstallationPath()
        {
            return Registry.LocalMachine.OpenSubKey( @"Software\Microsoft\Windows\CurrentVersion\App Paths\OUTLOOK.EXE" )?.GetValue( "Path" )?.ToString();
        }

    }
}
