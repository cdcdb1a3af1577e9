/*
 * Lists why a subscription fell to free: expired trial, failed renewal, or unknown.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum FreeSubscriptionReason
    {
        ExpiredTrial,
        FailedRenewal,
        Unknown
    }
}
