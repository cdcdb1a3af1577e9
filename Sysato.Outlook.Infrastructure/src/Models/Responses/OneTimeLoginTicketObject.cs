/*
 * A service result that also carries a one-time login ticket.
 */
namespace Sysato.Outlook.Infrastructure.Models.Responses
{
    public class OneTimeLoginTicketObject : OperationResult
    {
        public string Ticket { get; set; }
    }
}
