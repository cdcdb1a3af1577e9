namespace Sysato.UserInterface.ViewModel
{
    /// <summary>
    /// The editing commands of the web browser; the names are passed as they are to
    /// HtmlDocument.ExecCommand.
    /// </summary>
    internal enum WebBrowserCommands
    {
        Copy,
        Paste,
        Cut,
        SelectAll,
        Delete
    }
}
