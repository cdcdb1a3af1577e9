/*
 * Subscription status codes; Notset is 10, apart from the run from 0 to 3.
 */
namespace Sysato.Outlook.Infrastructure.Enums
{
    public enum SubsubscriptionStatus
    {
        Ok = 0,
        TrialExpired = 1,
        FailedRenewal = 2,
        NoAvailableSeat = 3,
        Notset = 10
    }
}
