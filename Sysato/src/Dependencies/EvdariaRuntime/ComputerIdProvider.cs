/*
 * Gets a computer id from a native library, through the 64-bit or 32-bit wrapper chosen by the
 * Outlook architecture that the injected provider reports.
 */
using Sysato.Dependencies.SystemInformation;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Dependencies.EvdariaRuntime
{
    public class ComputerIdProvider : IComputerIdProvider
    {
        private readonly IOfficeArchitectureProvider officeArchitectureProvider;

        public ComputerIdProvider(IOfficeArchitectureProvider officeArchitectureProvider)
        {
            this.officeArchitectureProvider = officeArchitectureProvider;
        }

        [TraceCall("Get computer id")]
        [HandleException("Computer id error", "")]
        public virtual string GetComputerId()
        {
            return this.GetComputerIdWrapper().GetComputerId();
        }

        /// <summary>
        /// A new wrapper is built on each call, so its cached id is not reused between calls. Any
        /// architecture other than x64, including Unknow, gets the x86 wrapper.
        /// </summary>
        private IComputerIdWrapper GetComputerIdWrapper()
        {
            if (this.officeArchitectureProvider.GetOutlookArchitecture() == OfficeArchitecture.x64)
            {
                return new ComputerIdx64Wrapper();
            }

            return new ComputerIdx86Wrapper();
        }
    }
}
