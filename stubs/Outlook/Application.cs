// Stand-in for Outlook itself (a host program that can't be had here): the application, its MAPI
// namespace with the current user, the calendar folder, the explorer with its selection and
// calendar view, and the inspectors, all in memory. A host program creates an OutlookApplication
// and does what a user does through the members marked "host side".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.Office.Interop.Outlook;

namespace OutlookStandIn
{
    public class OutlookApplication : Application
    {
        public OutlookApplication(string userName, string userAddress)
        {
            Session = new MapiNameSpace(new OutlookRecipient(userName, userAddress));
        }

        // host side: raised when an item is displayed, with the inspector that became the active
        // one (Outlook then activates that inspector, and Add-in Express reports it to the add-in)
        public event Action<OutlookInspector> InspectorActivate;

        public string Version { get; set; } = "16.0.0.0";

        public MapiNameSpace Session { get; }

        NameSpace _Application.Session => Session;

        public OutlookExplorer Explorer { get; } = new OutlookExplorer();

        // host side: the active inspector, or null when none is open
        public OutlookInspector Inspector { get; internal set; }

        public Explorer ActiveExplorer()
        {
            return Explorer;
        }

        public Inspector ActiveInspector()
        {
            return Inspector;
        }

        // Only the "MAPI" namespace exists.
        public NameSpace GetNamespace(string Type)
        {
            return Session;
        }

        // A new appointment, not yet saved, in the next half-hour slot.
        public object CreateItem(OlItemType ItemType)
        {
            return new OutlookAppointmentItem(this);
        }

        // host side: a user adds an appointment to the calendar (times in local time)
        public OutlookAppointmentItem AddAppointment(string subject, DateTime start, DateTime end)
        {
            var item = new OutlookAppointmentItem(this) { Subject = subject, Start = start, End = end };
            item.Save();
            return item;
        }

        // host side: a user adds a recurring series (its master) to the calendar; the pattern's
        // other fields follow the start as in Outlook and can be changed through item.Pattern
        public OutlookAppointmentItem AddSeries(string subject, DateTime start, DateTime end, OlRecurrenceType type, DateTime? patternEndDate, int interval = 1)
        {
            var item = new OutlookAppointmentItem(this) { Subject = subject, Start = start, End = end };
            item.Pattern = new OutlookRecurrencePattern(item, type) { Interval = interval };
            if (patternEndDate.HasValue)
            {
                item.Pattern.NoEndDate = false;
                item.Pattern.PatternEndDate = patternEndDate.Value.Date;
            }

            item.Save();
            return item;
        }

        internal void Activate(OutlookInspector inspector)
        {
            Inspector = inspector;
            InspectorActivate?.Invoke(inspector);
        }

        internal static DateTime NextSlot()
        {
            var now = DateTime.Now;
            return now.Date.AddMinutes((Math.Floor(now.TimeOfDay.TotalMinutes / 30) + 1) * 30);
        }
    }

    public class MapiNameSpace : NameSpace
    {
        internal MapiNameSpace(OutlookRecipient currentUser)
        {
            CurrentUser = currentUser;
        }

        public Recipient CurrentUser { get; }

        // host side: IsCachedExchange can be set
        public MailStore DefaultStore { get; } = new MailStore();

        Store _NameSpace.DefaultStore => DefaultStore;

        public CalendarFolder Calendar { get; } = new CalendarFolder();

        // The calendar is the only folder.
        public MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType)
        {
            return Calendar;
        }

        public Recipient CreateRecipient(string RecipientName)
        {
            return new OutlookRecipient(RecipientName, RecipientName);
        }
    }

    public class MailStore : Store
    {
        public bool IsCachedExchange { get; set; } = true;
    }

    public class CalendarFolder : MAPIFolder
    {
        public CalendarItems Items { get; } = new CalendarItems();

        Items MAPIFolder.Items => Items;
    }

    public class CalendarItems : Items
    {
        private static readonly Regex Condition = new Regex(@"^\s*\[(?<name>[^\]]+)\]\s*=\s*'(?<value>[^']*)'\s*$");

        // host side: the saved appointments and series masters (occurrences are not items of the
        // folder, as in Outlook)
        public List<OutlookAppointmentItem> All { get; } = new List<OutlookAppointmentItem>();

        // Understands "[Name]='value'": the first item whose user property Name has that value, or
        // null when none has.
        public object Find(string Filter)
        {
            var match = Condition.Match(Filter);
            if (!match.Success)
            {
                throw new COMException("Cannot parse condition. Error at \"" + Filter + "\".");
            }

            return All.FirstOrDefault(item => item.UserProperties[match.Groups["name"].Value]?.Value?.ToString() == match.Groups["value"].Value);
        }
    }

    public class OutlookExplorer : Explorer
    {
        public ExplorerSelection Selection { get; } = new ExplorerSelection();

        Selection Explorer.Selection => Selection;

        // host side: the selected time span can be set
        public OutlookCalendarView CurrentView { get; } = new OutlookCalendarView();

        View Explorer.CurrentView => CurrentView;

        // host side: a user selects items in the calendar (none clears the selection)
        public void Select(params object[] items)
        {
            Selection.Items.Clear();
            Selection.Items.AddRange(items);
        }
    }

    public class ExplorerSelection : Selection
    {
        internal List<object> Items { get; } = new List<object>();

        public int Count => Items.Count;

        public object this[object Index] => Items[Convert.ToInt32(Index) - 1];
    }

    public class OutlookCalendarView : CalendarView
    {
        public DateTime SelectedStartTime { get; set; } = OutlookApplication.NextSlot();

        public DateTime SelectedEndTime { get; set; } = OutlookApplication.NextSlot().AddMinutes(30);
    }

    public class OutlookInspector : Inspector
    {
        private readonly OutlookApplication application;

        internal OutlookInspector(OutlookApplication application, OutlookAppointmentItem item)
        {
            this.application = application;
            Item = item;
        }

        public OutlookAppointmentItem Item { get; }

        public object CurrentItem => Item;

        public object WordEditor => Item.Document;

        // host side: a user closes the window; no inspector is active afterwards
        public void Close()
        {
            if (application.Inspector == this)
            {
                application.Inspector = null;
            }
        }
    }
}
