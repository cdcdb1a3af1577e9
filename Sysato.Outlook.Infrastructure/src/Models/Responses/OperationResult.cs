namespace Sysato.Outlook.Infrastructure.Models.Responses
{
    /// <summary>
    /// Outcome of a service call; a failed call names the service's exit point.
    /// </summary>
    public class OperationResult
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public long ExitPointId { get; set; }
    }
}
