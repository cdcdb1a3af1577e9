/*
 * Enabled and pressed state for one button.
 */
namespace Sysato.Outlook.Infrastructure.Models
{
    public class ButtonStatus
    {
        public bool IsEnabled { get; set; }
        public bool IsPressed { get; set; }
    }
}
