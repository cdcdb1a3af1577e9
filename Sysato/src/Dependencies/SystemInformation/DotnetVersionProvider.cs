/*
 * Reports two .NET Framework version strings and caches each one after the first non-empty result.
 * The installed version is the highest Version value under the 32-bit registry view of the NDP
 * setup key. It reads each subkey whose name starts with "v" and, when that key has no Version
 * value of its own, reads that key's child keys. The pre-install version is the first line of an
 * info file in the temp folder, and the file is deleted after reading.
 */
using System;
using System.IO;
using System.Linq;

using Microsoft.Win32;

using Sysato.Outlook.Infrastructure.Attributes;

namespace Sysato.Dependencies.SystemInformation
{
    public class DotnetVersionProvider : IDotnetVersionProvider
    {
        private const string DotnetRegistryKey = @"SOFTWARE\Microsoft\NET Framework Setup\NDP\";
        private const string VersionFirstLetter = "v";
        private const string VersionKeyName = "Version";
        private const string VersionInfoPath = "{0}\\sysatoOPnetversion.info";

        private string dotNetVersion;
        private string preInstallDotNetVersion;

        [TraceCall("Get .net version")]
        [HandleException(".net version error", "")]
        public virtual string GetDotNetVersion()
        {
            // An empty result is not cached, so an empty lookup is repeated on the next call.
            if (!String.IsNullOrEmpty(this.dotNetVersion))
            {
                return this.dotNetVersion;
            }

            this.dotNetVersion = RetrieveDotNetVersion();
            return this.dotNetVersion;
        }

        [TraceCall("Get preinstalled .net version")]
        [HandleException("Preinstalled .net version error", "")]
        public virtual string GetPreInstallDotNetVersion()
        {
            // The info file is deleted after the first read, so a retry after an empty result
            // finds no file and returns empty again.
            if (!String.IsNullOrEmpty(this.preInstallDotNetVersion))
            {
                return this.preInstallDotNetVersion;
            }

            this.preInstallDotNetVersion = RetrievePreInstallDotNetVersion();
            return this.preInstallDotNetVersion;
        }

        private static string RetrieveDotNetVersion()
        {
            // Empty means no version has been found yet, and IsVersionGreater treats it as lower
            // than any version.
            string highestVersion = string.Empty;
            using (RegistryKey dotnetRegistryKey =
                RegistryKey
                .OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32)
                .OpenSubKey(DotnetRegistryKey))
            {
                if (dotnetRegistryKey == null)
                {
                    return highestVersion;
                }

                // Only keys named like v4 or v2.0.50727 are examined; a key named CDF, for
                // example, is skipped.
                foreach (string versionKeyName in dotnetRegistryKey.GetSubKeyNames()
                                                                   .Where(keyName => keyName.StartsWith(VersionFirstLetter)))
                {
                    using (RegistryKey versionKey = dotnetRegistryKey.OpenSubKey(versionKeyName))
                    {
                        if (versionKey == null)
                            continue;

                        // it is needed because .net last version contains "Version" key in format "v.*"
                        string valueVersion = (string)versionKey.GetValue(VersionKeyName, string.Empty);
                        // When the version key has its own Version value, its child keys are not
                        // read.
                        if (!string.IsNullOrWhiteSpace(valueVersion))
                        {
                            if (IsVersionGreater(highestVersion, valueVersion))
                            {
                                highestVersion = valueVersion;
                            }
                            continue;
                        }

                        // Otherwise each child key, such as Client or Full, is opened, read and
                        // disposed; keys that fail to open are filtered out.
                        foreach (RegistryKey subKey in versionKey.GetSubKeyNames()
                                                                 .Select(x => versionKey.OpenSubKey(x)).Where(subKey => subKey != null))
                        using (subKey)
                        {
                            valueVersion = (string)subKey.GetValue(VersionKeyName, string.Empty);
                            if (!string.IsNullOrWhiteSpace(valueVersion) && IsVersionGreater(highestVersion, valueVersion))
                            {
                                highestVersion = valueVersion;
                            }
                        }
                    }
                }
            }
            return highestVersion;
        }

        /// <summary>
        /// Returns true when newVersion is higher, and always true when oldVersion is empty. For
        /// example, 4.8.03761 against 4.7.02558 has equal majors, then 8 &gt; 7, which gives true.
        /// A string that System.Version cannot parse throws here.
        /// </summary>
        private static bool IsVersionGreater(string oldVersion, string newVersion)
        {
            if (string.IsNullOrWhiteSpace(oldVersion))
                return true;

            var v1 = new Version(newVersion);
            var v2 = new Version(oldVersion);
            return v1.CompareTo(v2) > 0;
        }

        private static string RetrievePreInstallDotNetVersion()
        {
            var beforeDotNetVersion = string.Empty;
            var infoPath = string.Format(VersionInfoPath, Path.GetTempPath());
            if (File.Exists(infoPath))
            {
                using (var reader = new StreamReader(infoPath))
                {
                    beforeDotNetVersion = reader.ReadLine();

                }
                // Removing the file after reading means the pre-install version can be read from
                // it only once.
                File.Delete(infoPath);
            }
            return beforeDotNetVersion;
        }
    }
}
