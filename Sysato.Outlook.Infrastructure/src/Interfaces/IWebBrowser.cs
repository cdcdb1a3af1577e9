/*
 * Navigates a browser to a URI that is given as a string.
 */
using System.Windows.Forms;

namespace Sysato.Outlook.Infrastructure.Interfaces
{
    public interface IWebBrowser
    {
        void Navigate(string uri);
    }
}
