namespace Sysato.Outlook.Infrastructure.Models
{
    /// <summary>
    /// The stored auto-login ticket with the email it belongs to.
    /// </summary>
    public class LoginTicket
    {
        public LoginTicket()
        {
        }

        public LoginTicket(string email, string ticket)
        {
            Email = email;
            Ticket = ticket;
        }

        public string Email { get; set; }
        public string Ticket { get; set; }
    }
}
