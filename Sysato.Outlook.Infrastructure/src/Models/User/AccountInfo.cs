using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Models.User
{
    /// <summary>
    /// Subscription and personal-link details of the signed-in account.
    /// </summary>
    public class AccountInfo
    {
        public bool IsMahUser { get; set; }
        public bool IsHardTrial { get; set; }
        public bool HasSeatAssigned { get; set; }
        public SubsubscriptionStatus Subscription { get; set; }
        public SubscriptionType SubscriptionType { get; set; }
        public FreeSubscriptionReason? FreeSubscriptionReason { get; set; }
        public string PersonalLink { get; set; }
        public string ViewerCode { get; set; }

        public bool IsExpired
        {
            get { return Subscription == SubsubscriptionStatus.TrialExpired; }
        }

        /// <summary>
        /// Free accounts meet with one-time codes, not with their personal link.
        /// </summary>
        public bool IsUseOneTimeCode
        {
            get { return SubscriptionType == SubscriptionType.Free; }
        }
    }
}
