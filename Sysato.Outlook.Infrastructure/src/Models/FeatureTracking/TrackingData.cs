namespace Sysato.Outlook.Infrastructure.Models.FeatureTracking
{
    /// <summary>
    /// One tracked event with the tracking id of the user it belongs to (null before login).
    /// </summary>
    public class TrackingData
    {
        public TrackingData(string trackingId, TrackingEvent @event)
        {
            TrackingId = trackingId;
            Event = @event;
        }

        public string TrackingId { get; private set; }
        public TrackingEvent Event { get; private set; }
    }
}
