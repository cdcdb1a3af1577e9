/*
 * Shows an update busy indicator with an optional window title, and closes it.
 */
namespace Sysato.Outlook.Infrastructure.Interfaces.Logic
{
    public interface IBusyIndicator
    {
        void ShowUpdateBusyIndicator(string windowTitle = "join.me");
        void Close();
    }
}
