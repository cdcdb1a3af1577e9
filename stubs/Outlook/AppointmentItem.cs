// Stand-in for Outlook itself (a host program that can't be had here): appointment items (single
// ones, series masters, their occurrences and exceptions) and the meeting item that Outlook sends
// for one, with attachments and the property accessor, in memory. Times are local times.
// Collections are 1-based.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    public class OutlookAppointmentItem : AppointmentItem
    {
        private readonly OutlookApplication application;
        private string entryId;
        private DateTime start;
        private OutlookInspector inspector;

        internal OutlookAppointmentItem(OutlookApplication application)
        {
            this.application = application;
            start = OutlookApplication.NextSlot();
            End = start.AddMinutes(30);
        }

        // An occurrence of master's series starting at start, showing what the master shows.
        internal OutlookAppointmentItem(OutlookAppointmentItem master, DateTime start) : this(master.application)
        {
            Master = master;
            OriginalStart = start;
            this.start = start;
            End = start + (master.End - master.Start);
            Subject = master.Subject;
            Location = master.Location;
            BillingInformation = master.BillingInformation;
            RequiredAttendees = master.RequiredAttendees;
            OptionalAttendees = master.OptionalAttendees;
            MeetingStatus = master.MeetingStatus;
            Organizer = master.Organizer;
            Recipients.Items.AddRange(master.Recipients.Items);
            ((OutlookUserProperties)UserProperties).CopyFrom((OutlookUserProperties)master.UserProperties);
            Body = master.Body;
        }

        public Application Application => application;

        // The series master for an occurrence or exception, the calendar folder otherwise.
        public object Parent => (object)Master ?? application.Session.Calendar;

        // Given on the first Save; occurrences and exceptions have their master's.
        public string EntryID => Master != null ? Master.EntryID : entryId;

        public string Subject { get; set; }

        public string Location { get; set; }

        public string BillingInformation { get; set; }

        public string RequiredAttendees { get; set; } = string.Empty;

        public string OptionalAttendees { get; set; } = string.Empty;

        // Moving the start keeps the duration, as in Outlook.
        public DateTime Start
        {
            get
            {
                return start;
            }

            set
            {
                End = value + (End - start);
                start = value;
            }
        }

        public DateTime End { get; set; }

        public DateTime StartUTC => Start.ToUniversalTime();

        public DateTime EndUTC => End.ToUniversalTime();

        public OlMeetingStatus MeetingStatus { get; set; }

        public OlRecurrenceState RecurrenceState
        {
            get
            {
                if (Master != null)
                {
                    return Master.Pattern.Exceptions.Holds(this) ? OlRecurrenceState.olApptException : OlRecurrenceState.olApptOccurrence;
                }

                return Pattern != null ? OlRecurrenceState.olApptMaster : OlRecurrenceState.olApptNotRecurring;
            }
        }

        public OutlookRecipients Recipients { get; } = new OutlookRecipients();

        Recipients AppointmentItem.Recipients => Recipients;

        public Attachments Attachments { get; } = new OutlookAttachments();

        public UserProperties UserProperties { get; } = new OutlookUserProperties();

        public PropertyAccessor PropertyAccessor { get; } = new OutlookPropertyAccessor();

        public Inspector GetInspector => inspector ?? (inspector = new OutlookInspector(application, this));

        // host side: the organizer of a meeting received from someone else; null means the
        // current user
        public AddressEntry Organizer { get; set; }

        // host side: the series master of an occurrence or exception, else null
        public OutlookAppointmentItem Master { get; }

        // host side: the pattern of a series master, else null
        public OutlookRecurrencePattern Pattern { get; internal set; }

        // host side: the start of an occurrence or exception in its series
        public DateTime OriginalStart { get; }

        // host side: the body as the Word editor holds it
        public WordDocument Document { get; } = new WordDocument();

        // host side: the body's text, paragraphs separated by "\r\n"
        public string Body
        {
            get
            {
                return Document.Text;
            }

            set
            {
                Document.Text = value;
            }
        }

        public AddressEntry GetOrganizer()
        {
            return Organizer ?? application.Session.CurrentUser.AddressEntry;
        }

        // The series' pattern; for a single appointment Outlook makes a weekly one, and the item
        // becomes the series master.
        public RecurrencePattern GetRecurrencePattern()
        {
            return Master != null ? Master.Pattern : Pattern ?? (Pattern = new OutlookRecurrencePattern(this, OlRecurrenceType.olRecursWeekly));
        }

        // Opens the item's inspector and makes it the active one.
        public void Display(object Modal = null)
        {
            application.Activate((OutlookInspector)GetInspector);
        }

        // Puts the item into the calendar folder; an occurrence saved becomes an exception of its
        // series.
        public event ItemEvents_10_WriteEventHandler Write;

        public void Save()
        {
            var cancel = false;
            Write?.Invoke(ref cancel);
            if (cancel)
            {
                return;
            }

            if (Master != null)
            {
                Master.Pattern.Exceptions.Set(this, false);
                Master.Save();
            }
            else if (entryId == null)
            {
                entryId = Guid.NewGuid().ToString("N").ToUpperInvariant();
                application.Session.Calendar.Items.All.Add(this);
            }
        }

        // Writes the item as text (Outlook writes a .msg file): its fields, user properties and body.
        public void SaveAs(string Path, object Type = null)
        {
            var lines = new List<string> { "Subject: " + Subject, "Start: " + Start.ToString("s"), "End: " + End.ToString("s"), "Location: " + Location, "BillingInformation: " + BillingInformation };
            lines.AddRange(((OutlookUserProperties)UserProperties).Items.Select(property => property.Name + ": " + property.Value));
            lines.Add(string.Empty);
            lines.Add(Body);
            File.WriteAllLines(Path, lines);
        }

        // host side: a user deletes the item; an occurrence becomes a deleted exception of its
        // series
        public void Delete()
        {
            if (Master != null)
            {
                Master.Pattern.Exceptions.Set(this, true);
            }
            else
            {
                application.Session.Calendar.Items.All.Remove(this);
            }
        }

        // host side: a user sends the item as a meeting: it is saved to the calendar (an
        // occurrence stays one until it is saved), and the meeting item that Outlook sends is
        // returned, for ItemSend
        public OutlookMeetingItem CreateMeetingItem()
        {
            if (Master == null)
            {
                Save();
            }

            return new OutlookMeetingItem(this);
        }
    }

    public class OutlookMeetingItem : MeetingItem
    {
        private readonly OutlookAppointmentItem appointment;

        internal OutlookMeetingItem(OutlookAppointmentItem appointment)
        {
            this.appointment = appointment;
            BillingInformation = appointment.BillingInformation;
        }

        public string BillingInformation { get; }

        // The appointment in the calendar that the meeting item was made for.
        public object GetAssociatedAppointment(bool AddToCalendar)
        {
            return appointment;
        }
    }

    public class OutlookAttachments : Attachments
    {
        private readonly List<Attachment> items = new List<Attachment>();

        public int Count => items.Count;

        public Attachment this[object Index] => items[Convert.ToInt32(Index) - 1];

        // Source is the path of a file, whose content is kept.
        public Attachment Add(object Source, object Type = null, object Position = null, object DisplayName = null)
        {
            var path = (string)Source;
            var attachment = new OutlookAttachment(Path.GetFileName(path), File.ReadAllBytes(path), Type as OlAttachmentType? ?? OlAttachmentType.olByValue);
            items.Add(attachment);
            return attachment;
        }
    }

    public class OutlookAttachment : Attachment
    {
        private readonly byte[] content;

        internal OutlookAttachment(string fileName, byte[] content, OlAttachmentType type)
        {
            FileName = fileName;
            this.content = content;
            Type = type;
        }

        public string FileName { get; }

        public OlAttachmentType Type { get; }

        public void SaveAsFile(string Path)
        {
            File.WriteAllBytes(Path, content);
        }
    }

    public class OutlookPropertyAccessor : PropertyAccessor
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        // A property never set is not found, and Outlook answers that with a COMException.
        public object GetProperty(string SchemaName)
        {
            if (values.TryGetValue(SchemaName, out var value))
            {
                return value;
            }

            throw new COMException("The property \"" + SchemaName + "\" is unknown or cannot be found.", unchecked((int)0x8004010F));
        }

        public void SetProperty(string SchemaName, object Value)
        {
            values[SchemaName] = Value;
        }
    }
}
