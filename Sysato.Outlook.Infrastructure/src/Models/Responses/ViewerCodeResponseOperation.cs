/*
 * A ResponseOperation that also carries a viewer code string.
 */
namespace Sysato.Outlook.Infrastructure.Models.Responses
{
    public class ViewerCodeResponseOperation : ResponseOperation
    {
        public string ViewerCode { get; set; }
    }
}
