namespace Sysato.Outlook.Infrastructure.Models.Responses
{
    /// <summary>
    /// The subscription fields hold the numbers of the SubsubscriptionStatus, SubscriptionType and
    /// FreeSubscriptionReason enums.
    /// </summary>
    public class AuthenticationResponse : OperationResult
    {
        public string AuthorizationBearer { get; set; }
        public string TrackingId { get; set; }
        public bool IsMah { get; set; }
        public bool IsHardTrial { get; set; }
        public bool HasSeatAssigned { get; set; }
        public int SubscriptionStatusInfo { get; set; }
        public int SubscriptionType { get; set; }
        public int? FreeSubscriptionReason { get; set; }
        public ClientMessage ClientMessage { get; set; }
    }

    /// <summary>
    /// A page the service wants shown; ParameterName says when.
    /// </summary>
    public class ClientMessage
    {
        public string ParameterName { get; set; }
        public string Url { get; set; }
    }
}
