// Stand-in for TaskDialogInterop (a WPF emulation of the Windows task dialog): the options a dialog
// is built from, its icons, notifications and callback.
namespace TaskDialogInterop
{
    // Member names matter: callers build resource keys such as "General_Warning" from them.
    public enum VistaTaskDialogIcon
    {
        None,
        Information,
        Warning,
        Error,
        Shield
    }

    public enum VistaTaskDialogNotification
    {
        ButtonClicked,
        HyperlinkClicked
    }

    // The dialog as a callback sees it; the callers use no member of it.
    public interface IActiveTaskDialog
    {
    }

    // Returning true from a ButtonClicked notification keeps the dialog open.
    public delegate bool TaskDialogCallback(IActiveTaskDialog dialog, VistaTaskDialogNotificationArgs args, object callbackData);

    public class VistaTaskDialogNotificationArgs
    {
        public VistaTaskDialogNotificationArgs(VistaTaskDialogNotification notification, int buttonIndex, string hyperlink)
        {
            Notification = notification;
            ButtonIndex = buttonIndex;
            Hyperlink = hyperlink;
        }

        public VistaTaskDialogNotification Notification { get; }

        // Index into TaskDialogOptions.CustomButtons; -1 when the dialog was cancelled (closed
        // without a button).
        public int ButtonIndex { get; }

        // The href of the clicked link, for HyperlinkClicked.
        public string Hyperlink { get; }
    }

    public class TaskDialogOptions
    {
        public string Title { get; set; }

        public string MainInstruction { get; set; }

        // Plain text; <a href="...">text</a> parts show as links that raise HyperlinkClicked.
        public string Content { get; set; }

        public VistaTaskDialogIcon MainIcon { get; set; }

        public string[] CustomButtons { get; set; }

        // Index into CustomButtons of the default button; the first button when null.
        public int? DefaultButtonIndex { get; set; }

        // Whether the dialog can be closed without a button (title bar close, Escape).
        public bool AllowDialogCancellation { get; set; }

        public TaskDialogCallback Callback { get; set; }
    }
}
