/*
 * The reasons a SysaToResponseException carries in ErrorType.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum DataError
    {
        UnableToParseResponse,
        AssignedDataIsInvalid,
        OneTimeCodeNotSet
    }
}
