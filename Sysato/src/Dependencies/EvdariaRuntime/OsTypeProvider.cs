/*
 * Gets an integer OS type from a native launcher wrapper. The constructor picks the 64-bit or
 * 32-bit wrapper by Outlook architecture. It then passes this assembly's version to the wrapper's
 * Initialize, so the native Init call always runs before any GetOsType call. The first result is
 * cached and returned on later calls.
 */
using System.Reflection;
using Sysato.Dependencies.SystemInformation;
using Sysato.Outlook.Infrastructure.Attributes;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Dependencies.EvdariaRuntime
{
    public class OsTypeProvider : IOsTypeProvider
    {
        private readonly IOsTypeWrapper osTypeWrapper;
        private readonly IOfficeArchitectureProvider officeArchitectureProvider;
        /// <summary>
        /// Null until the first GetOsType call fills it.
        /// </summary>
        private int? osType;

        public OsTypeProvider(IOfficeArchitectureProvider officeArchitectureProvider)
        {
            this.osType = null;
            this.officeArchitectureProvider = officeArchitectureProvider;
            this.osTypeWrapper = this.GetOsTypeWrapper();
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            this.osTypeWrapper.Initialize(version.Major, version.Minor, version.Revision, version.Build);
        }

        [TraceCall("Get os type")]
        [HandleException("os type error", "")]
        public virtual int GetOsType()
        {
            if (!this.osType.HasValue)
                this.osType = this.osTypeWrapper.RetrieveOsType();
            return this.osType.Value;
        }

        private IOsTypeWrapper GetOsTypeWrapper()
        {
            if (this.officeArchitectureProvider.GetOutlookArchitecture() == OfficeArchitecture.x64)
            {
                return new OsTypex64Wrapper();
            }

            return new OsTypex86Wrapper();
        }
    }
}
