/*
 * Gives the Office major version as the text before the first dot of the supplied Outlook version,
 * such as 16 from 16.0.0.4266. A version string without dots is returned whole.
 */
using Sysato.Outlook.Infrastructure.Attributes;

namespace Sysato.Dependencies.SystemInformation
{
    public class OfficeVersionProvider : IOfficeVersionProvider
    {
        private readonly string outlookVersion;

        public OfficeVersionProvider(string outlookVersion)
        {
            this.outlookVersion = outlookVersion;
        }

        [TraceCall("Get office major version")]
        public virtual string GetMajorVersion()
        {
            return this.outlookVersion.Split(new[] { '.' })[0];
        }
    }
}
