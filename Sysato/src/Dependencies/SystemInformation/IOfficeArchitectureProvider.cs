/*
 * Contract for reporting whether the installed Outlook is 32-bit or 64-bit.
 */
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Dependencies.SystemInformation
{
    public interface IOfficeArchitectureProvider
    {
        OfficeArchitecture GetOutlookArchitecture();
    }
}
