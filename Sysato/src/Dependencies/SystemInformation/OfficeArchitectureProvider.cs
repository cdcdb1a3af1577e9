/*
 * Decides Outlook's bitness from the Bitness value under the HKLM Outlook key for the Office major
 * version, and caches the answer after the first call. A missing Outlook key gives Unknow. A
 * present key whose Bitness is missing or is anything other than x64, compared ignoring case,
 * gives x86.
 */
using System;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Enums;
using Microsoft.Win32;

namespace Sysato.Dependencies.SystemInformation
{
    public class OfficeArchitectureProvider : IOfficeArchitectureProvider
    {
        private readonly IOfficeVersionProvider officeVersionProvider;
        private OfficeArchitecture? officeArchitecture;

        public OfficeArchitectureProvider(IOfficeVersionProvider officeVersionProvider)
        {
            this.officeVersionProvider = officeVersionProvider;
        }

        [TraceCall("Get office architecture")]
        [HandleException("Office architecture error", OfficeArchitecture.Unknow)]
        public virtual OfficeArchitecture GetOutlookArchitecture()
        {
            // The result is assigned into the nullable field inside the expression, so the
            // registry is read only once, Unknow included; GetValueOrDefault only unwraps the
            // stored value.
            return this.officeArchitecture ?? (this.officeArchitecture = this.RetrieveOutlookArchitecture()).GetValueOrDefault();
        }

        private OfficeArchitecture RetrieveOutlookArchitecture()
        {
            // For major version 16 the key is Software\Microsoft\Office\16.0\Outlook.
            var outlookOfficePath = string.Format(@"Software\Microsoft\Office\{0}.0\Outlook", this.officeVersionProvider.GetMajorVersion());
            string officeBitness;
            using (RegistryKey officeRegistryKey = Registry.LocalMachine.OpenSubKey(outlookOfficePath, false))
            {
                if (officeRegistryKey == null)
                {
                    return OfficeArchitecture.Unknow;
                }

                officeBitness = (string)officeRegistryKey.GetValue("Bitness");
            }
            
            // when the key does not exists the office is 32 bit
            return string.Equals(officeBitness, "x64", StringComparison.InvariantCultureIgnoreCase) ? OfficeArchitecture.x64 : OfficeArchitecture.x86;
        }
    }
}
