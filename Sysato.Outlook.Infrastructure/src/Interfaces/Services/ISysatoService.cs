/*
 * Remote Sysato API calls: authentication, loading the profile and product, one-time login
 * tickets, keep-alive, the viewer code, creating, updating, cancelling and starting meetings, and
 * meeting HTML, plus logout and the SessionId. CreateSysatoMeetingAsync yields an int, and the
 * update, cancel and start calls take an int meetingId.
 */
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Responses;
using System;

namespace Sysato.Outlook.Infrastructure.Interfaces.Services
{
    public interface ISysatoService
    {
        Task<AuthenticationResponse> AuthenticateAsync(string autologinTicket, string jmSessionId = null);
        Task<ResponseOperation> LoadProfileAsync();
        Task<ResponseOperation> LoadProductAsync();
        Task<ResponseOperation> LoadProfileAndProductAsync();
        Task<string> GetOneTimeLoginTicketAsync();
        Task<OperationResult> KeepAliveAsync();
        Task<string> GetViewerCodeAsync();
        Task<int> CreateSysatoMeetingAsync(MeetingData meeting);
        Task CancelSysatoMeetingAsync(int meetingId);
        /// <summary>
        /// Cancels a single occurrence chosen by its originalDate; recurrenceEndUtc is nullable.
        /// </summary>
        Task CancelSysatoMeetingOccurrenceAsync(int meetingId, DateTime originalDate, DateTime? recurrenceEndUtc);
        Task UpdateSysatoMeetingAsync(int meetingId, MeetingData meeting);
        /// <summary>
        /// isPurlBased is passed as a string, not as a bool.
        /// </summary>
        Task<StartMeetingResult> StartMeetingAsync(int meetingId, string isPurlBased, string viewerCode);
        /// <summary>
        /// getHtml defaults to true.
        /// </summary>
        Task<MeetingEmailObject> GetMeetingHtmlAsync(MeetingData meeting, bool getHtml = true);
        void Logout();

        string SessionId { get; }
    }
}
