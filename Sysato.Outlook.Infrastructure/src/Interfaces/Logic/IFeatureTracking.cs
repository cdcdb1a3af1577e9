/*
 * Records Feature events, either bare, with one named property or with a dictionary of properties,
 * under a write-only TrackingId, and sends them on Send.
 */
using System.Collections.Generic;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface IFeatureTracking
    {
        string TrackingId { set; }
        void Track(Feature feature);
        void Track(Feature feature, string name, object property);
        void Track(Feature feature, IDictionary<string, object> properties);
        void Send();
    }
}
