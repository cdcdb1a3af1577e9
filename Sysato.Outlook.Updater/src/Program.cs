using System;
using System.Windows;

namespace Sysato.Outlook.Updater
{
    /// <summary>
    /// Sysato.Outlook.Updater.exe URL LOCALE: the view model reads both from the command line
    /// (and ends the program with an error message when it has no URL); the application ends when
    /// it shuts the dispatcher down (or the window is closed).
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application application = new Application();
            new BootStrapper().Run();
            application.Run();
        }
    }
}
