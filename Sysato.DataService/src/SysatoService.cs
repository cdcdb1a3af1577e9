/*
 * Wraps the proxy for one signed-in session. AuthenticateAsync stores the bearer value that the
 * service returns, each later call passes it to the proxy as the session id, and Logout drops it.
 * Several methods unwrap the response and throw SysaToResponseException when the expected field is
 * missing, so their callers get a ticket, code, id or invitation instead of a response object.
 */
using System;
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace Sysato.DataService
{
    /// <summary>
    /// The service calls of the signed-in user: keeps the session id that authentication gave and
    /// passes it to every later call, and turns the proxy's answers into plain values.
    /// </summary>
    public class SysatoService : ISysatoService
    {
        private readonly ISysaToServiceProxy proxy;

        public SysatoService(ISysaToServiceProxy proxy)
        {
            this.proxy = proxy;
        }

        /// <summary>
        /// Null before authentication and after Logout; calls made then pass a null session id to
        /// the proxy.
        /// </summary>
        public string SessionId { get; private set; }

        public async Task<AuthenticationResponse> AuthenticateAsync(string autologinTicket, string jmSessionId = null)
        {
            // If authentication throws, the assignment below is skipped and the previous SessionId
            // stays.
            var response = await proxy.AuthenticateAsync(autologinTicket, jmSessionId);
            SessionId = response.AuthorizationBearer;
            return response;
        }

        public Task<ResponseOperation> LoadProfileAsync()
        {
            return proxy.LoadProfileAsync(SessionId);
        }

        public Task<ResponseOperation> LoadProductAsync()
        {
            return proxy.LoadProductAsync(SessionId);
        }

        /// <summary>
        /// The profile's personal link with the profile's own conference line, or, without one,
        /// the product's conference numbers.
        /// </summary>
        public async Task<ResponseOperation> LoadProfileAndProductAsync()
        {
            // The profile is loaded first; the product is requested only when the profile has no
            // custom conference line.
            var profile = await LoadProfileAsync();
            var profileData = profile.Data ?? new ResponseData();
            // A profile with UseCustom set is returned as it is; a missing Data or Conference
            // counts as not custom.
            if (profileData.Conference != null && profileData.Conference.UseCustom)
            {
                return profile;
            }

            var product = await LoadProductAsync();
            product.Data = product.Data ?? new ResponseData();
            // The profile's personal link wins when it is set; e.g. a null profile link next to a
            // set product link keeps the product's link.
            product.Data.PersonalUrl = profileData.PersonalUrl ?? product.Data.PersonalUrl;
            return product;
        }

        public async Task<string> GetOneTimeLoginTicketAsync()
        {
            // The proxy's exceptions pass through; a null Ticket is returned as null.
            return (await proxy.GetOneTimeLoginTicketAsync(SessionId)).Ticket;
        }

        public Task<OperationResult> KeepAliveAsync()
        {
            return proxy.KeepAliveAsync(SessionId);
        }

        public async Task<string> GetViewerCodeAsync()
        {
            var code = (await proxy.GetViewerCodeAsync(SessionId)).ViewerCode;
            // An empty code is rejected the same way as a missing one.
            if (string.IsNullOrEmpty(code))
            {
                throw new SysaToResponseException(DataError.OneTimeCodeNotSet, null, "The meeting service gave no viewer code.");
            }

            return code;
        }

        public async Task<int> CreateSysatoMeetingAsync(MeetingData meeting)
        {
            var response = await proxy.CreateSysatoMeetingAsync(meeting, SessionId);
            // MeetingId is nullable; a missing Data block or a missing id both mean the answer
            // gives no usable id.
            if (response.Data == null || response.Data.MeetingId == null)
            {
                throw new SysaToResponseException(DataError.UnableToParseResponse, null, "The meeting service gave no meeting id.");
            }

            return response.Data.MeetingId.Value;
        }

        public Task CancelSysatoMeetingAsync(int meetingId)
        {
            // The response is discarded; only the proxy's exceptions report a failure.
            return proxy.CancelSysatoMeetingAsync(meetingId, SessionId);
        }

        public Task CancelSysatoMeetingOccurrenceAsync(int meetingId, DateTime originalDate, DateTime? recurrenceEndUtc)
        {
            return proxy.CancelSysatoMeetingOccurrenceAsync(meetingId, originalDate, recurrenceEndUtc, SessionId);
        }

        public Task UpdateSysatoMeetingAsync(int meetingId, MeetingData meeting)
        {
            return proxy.UpdateSysatoMeetingAsync(meetingId, meeting, SessionId);
        }

        public Task<StartMeetingResult> StartMeetingAsync(int meetingId, string isPurlBased, string viewerCode)
        {
            return proxy.StartMeetingAsync(meetingId, isPurlBased, viewerCode, SessionId);
        }

        public async Task<MeetingEmailObject> GetMeetingHtmlAsync(MeetingData meeting, bool getHtml = true)
        {
            var response = await proxy.GetMeetingHtmlAsync(meeting, getHtml, SessionId);
            if (response.Data == null || response.Data.MeetingEmail == null)
            {
                throw new SysaToResponseException(DataError.UnableToParseResponse, null, "The meeting service gave no invitation.");
            }

            return response.Data.MeetingEmail;
        }

        public void Logout()
        {
            // Clears only the local session id; no service call is made.
            SessionId = null;
        }
    }
}
