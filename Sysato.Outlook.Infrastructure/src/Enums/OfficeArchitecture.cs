/*
 * Office bitness as x86 or x64, with Unknow as the third value.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum OfficeArchitecture
    {
        x86,
        x64,
        Unknow
    }
}
