using Sysato.Outlook.Infrastructure.Models.User;

namespace Sysato.Outlook.Infrastructure.Models
{
    /// <summary>
    /// What the login window opens, and the site information it returns in SiteResult.
    /// </summary>
    public class LoginModel
    {
        public LoginModel(string baseAddress, LoginTicket loginTicket)
        {
            BaseAddress = baseAddress;
            LoginTicket = loginTicket;
        }

        public string BaseAddress { get; private set; }
        public LoginTicket LoginTicket { get; private set; }
        public SiteInfo SiteResult { get; set; }
    }
}
