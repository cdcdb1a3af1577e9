/*
 * Stores one settings object of type T as XML in the UserSettings string of the wrapped
 * appointment. Save serializes with XmlSerializer into the instance's StringBuilder and writes the
 * text to the appointment. Load reads that text back, deserializes it and keeps the result in
 * cacheItem. Clear empties the text and drops the cached object, so a later Load returns null.
 */
namespace Sysato.Settings
{
    using System.IO;
    using System.Text;
    using System.Xml.Serialization;

    using Sysato.Outlook.Infrastructure.Attributes;
    using Sysato.Outlook.Infrastructure.Interfaces;
    using Sysato.Outlook.Infrastructure.Settings;

    public class AppointmentSettings<T> : Settings<T> where T : class
    {
        private readonly IOutlookAppointment appointment;

        private readonly StringBuilder stringBuilder;

        private T cacheItem;

        public AppointmentSettings(IOutlookAppointment currentAppointment)
        {
            this.appointment = currentAppointment;
            this.stringBuilder = new StringBuilder();
        }

        [HandleException("Save user settings error")]
        public override void Save(T item)
        {
            // The shared stringBuilder is emptied first, so UserSettings receives only this item.
            this.stringBuilder.Clear();
            using (TextWriter writer = new StringWriter(this.stringBuilder))
            {
                var serializer = new XmlSerializer(typeof(T));
                serializer.Serialize(writer, item);
                this.appointment.Appointment.UserSettings = this.stringBuilder.ToString();
            }
        }

        [HandleException("Load user settings error")]
        public override T Load(bool? getCached = null)
        {
            var xmlSettings = this.appointment.Appointment.UserSettings;
            // Empty or whitespace-only text, as left by Clear, returns null without touching
            // cacheItem.
            if (string.IsNullOrWhiteSpace(xmlSettings))
            {
                return null;
            }

            using (TextReader reader = new StringReader(xmlSettings))
            {
                var serializer = new XmlSerializer(typeof(T));
                // Text that is not valid XML for T makes Deserialize throw before the assignment,
                // so cacheItem keeps its previous value.
                this.cacheItem = (T)serializer.Deserialize(reader);
            }

            return this.cacheItem;
        }

        [HandleException("Clear user settings error")]
        public override void Clear()
        {
            this.appointment.Appointment.UserSettings = string.Empty;
            this.cacheItem = null;
        }
    }
}
