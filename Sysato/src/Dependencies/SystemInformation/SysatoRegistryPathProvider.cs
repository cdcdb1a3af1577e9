/*
 * Reads the DisplayIcon value from the product's uninstall key under HKCU. It returns an empty
 * string when the key is missing or when reading throws. A present key without that value gives
 * null.
 */
using System;

using Microsoft.Win32;

namespace Sysato.Dependencies.SystemInformation
{
    public class SysatoRegistryPathProvider : ISysatoRegistryPathProvider
    {
        private const string SysaToRegistryPath = @"Software\Microsoft\Windows\CurrentVersion\Uninstall\SysaTo";
        private const string DisplayIcon = "DisplayIcon";

        public string GetSysatoRegistryPath()
        {
            try
            {
                using (var key = Registry.CurrentUser.OpenSubKey(SysaToRegistryPath, false))
                {
                    return key == null ? string.Empty : (string)key.GetValue(DisplayIcon);
                }
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }      
    }
}
