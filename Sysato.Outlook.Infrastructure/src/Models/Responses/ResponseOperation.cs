namespace Sysato.Outlook.Infrastructure.Models.Responses
{
    /// <summary>
    /// A service answer carrying data: profile and product, a new meeting's id, or an invitation.
    /// </summary>
    public class ResponseOperation : OperationResult
    {
        public ResponseData Data { get; set; }
    }

    public class ResponseData
    {
        public PersonalUrlInfo PersonalUrl { get; set; }
        public ConferenceInfo Conference { get; set; }
        public int? MeetingId { get; set; }
        public MeetingEmailObject MeetingEmail { get; set; }
    }

    public class PersonalUrlInfo
    {
        public string Url { get; set; }
        public string ViewerCode { get; set; }
    }

    /// <summary>
    /// UseCustom marks the user's own conference line (DialInNumber with AccessCode).
    /// </summary>
    public class ConferenceInfo
    {
        public bool UseCustom { get; set; }
        public string DialInNumber { get; set; }
        public string AccessCode { get; set; }
        public InternationalNumber[] InternationalNumbers { get; set; }
    }
}
