// Stand-in for the Outlook interop assembly (Microsoft.Office.Interop.Outlook): the application,
// MAPI namespace, explorer, inspector and folder interfaces, with only the members the add-in
// calls. Plain interfaces (no COM); an in-memory Outlook implements them.
using System;

namespace Microsoft.Office.Interop.Outlook
{
    public interface _Application
    {
        NameSpace Session { get; }

        string Version { get; }

        Explorer ActiveExplorer();

        Inspector ActiveInspector();

        NameSpace GetNamespace(string Type);

        object CreateItem(OlItemType ItemType);
    }

    public interface Application : _Application
    {
    }

    public interface _NameSpace
    {
        Recipient CurrentUser { get; }

        Store DefaultStore { get; }

        MAPIFolder GetDefaultFolder(OlDefaultFolders FolderType);

        Recipient CreateRecipient(string RecipientName);
    }

    public interface NameSpace : _NameSpace
    {
    }

    public interface Store
    {
        bool IsCachedExchange { get; }
    }

    public interface MAPIFolder
    {
        Items Items { get; }
    }

    public interface Items
    {
        object Find(string Filter);
    }

    public interface Explorer
    {
        Selection Selection { get; }

        View CurrentView { get; }
    }

    public interface Selection
    {
        int Count { get; }

        object this[object Index] { get; }
    }

    public interface View
    {
    }

    public interface CalendarView : View
    {
        DateTime SelectedStartTime { get; }

        DateTime SelectedEndTime { get; }
    }

    public interface Inspector
    {
        object CurrentItem { get; }

        object WordEditor { get; }
    }
}
