/*
 * A tracked feature with a set of named properties that can still be added to after creation.
 */
using System.Collections.Generic;
using Sysato.Outlook.Infrastructure.Enums;

namespace Sysato.Outlook.Infrastructure.Models.FeatureTracking
{
    public class TrackingEvent
    {
        public TrackingEvent(Feature feature, IDictionary<string, object> properties = null)
        {
            Feature = feature;
            // The passed dictionary is copied, so AddProperty never changes the caller's
            // dictionary. A null argument gives an empty dictionary.
            Properties = properties == null ? new Dictionary<string, object>() : new Dictionary<string, object>(properties);
        }

        public Feature Feature { get; private set; }
        public IDictionary<string, object> Properties { get; private set; }

        public void AddProperty(string name, object value)
        {
            Properties[name] = value;
        }
    }
}
