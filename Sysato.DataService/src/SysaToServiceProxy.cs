/*
 * Builds one HTTP request per service call, sends the body as JSON and the session id, when given,
 * as the raw Authorization header, then reads the answer as an OperationResult subtype. Each
 * public method only picks a verb, path and body and passes them to SendAsync. SendAsync checks in
 * a fixed order: transport failure, HTTP error status, unreadable body, then the result's
 * IsSuccess flag. FeatureTrackingService calls the same SendAsync directly.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Sysato.Outlook.Infrastructure.Enums;
using Sysato.Outlook.Infrastructure.Exceptions;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Requests;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace Sysato.DataService
{
    /// <summary>
    /// The meeting service over HTTP with JSON bodies, at the configured base address. The session
    /// id goes in the Authorization header. A call that fails or an error answer throws
    /// DataServiceException with the service's result; an answer that can't be read throws
    /// SysaToResponseException.
    /// </summary>
    public class SysaToServiceProxy : ISysaToServiceProxy
    {
        /// <summary>
        /// One client serves every call of this proxy; per-call data such as the Authorization
        /// header goes on each request, not on the client's defaults.
        /// </summary>
        private readonly HttpClient client = new HttpClient();
        private readonly ISysatoConfig config;

        public SysaToServiceProxy(ISysatoConfig config)
        {
            this.config = config;
        }

        public Task<AuthenticationResponse> AuthenticateAsync(String ticket, String jmSessionId = null)
        {
            // The ticket travels in the JSON body; jmSessionId, when given, goes in the
            // Authorization header like on every other call.
            return SendAsync<AuthenticationResponse>(HttpMethod.Post, "api/authenticate", new { Ticket = ticket }, jmSessionId);
        }

        public Task<OneTimeLoginTicketObject> GetOneTimeLoginTicketAsync(String jmSessionId = null)
        {
            return SendAsync<OneTimeLoginTicketObject>(HttpMethod.Post, "api/onetimeloginticket", null, jmSessionId);
        }

        public Task<ResponseOperation> LoadProfileAsync(String jmSessionId = null)
        {
            return SendAsync<ResponseOperation>(HttpMethod.Get, "api/profile", null, jmSessionId);
        }

        public Task<ResponseOperation> LoadProductAsync(String jmSessionId = null)
        {
            return SendAsync<ResponseOperation>(HttpMethod.Get, "api/product", null, jmSessionId);
        }

        public Task<ViewerCodeResponseOperation> GetViewerCodeAsync(String jmSessionId = null)
        {
            return SendAsync<ViewerCodeResponseOperation>(HttpMethod.Post, "api/viewercode", null, jmSessionId);
        }

        public Task<ResponseOperation> CreateSysatoMeetingAsync(MeetingData meeting, String jmSessionId = null)
        {
            return SendAsync<ResponseOperation>(HttpMethod.Post, "api/meetings", meeting, jmSessionId);
        }

        public Task<ResponseOperation> CancelSysatoMeetingAsync(Int32 meetingId, String jmSessionId = null)
        {
            // The id goes into the path, and the DELETE carries no body.
            return SendAsync<ResponseOperation>(HttpMethod.Delete, "api/meetings/" + meetingId, null, jmSessionId);
        }

        public Task<ResponseOperation> CancelSysatoMeetingOccurrenceAsync(Int32 meetingId, DateTime originalDate, DateTime? recurrenceEndUtc, String jmSessionId = null)
        {
            return SendAsync<ResponseOperation>(HttpMethod.Post, "api/meetings/" + meetingId + "/occurrences/cancel",
                new { OriginalDate = originalDate, RecurrenceEndUtc = recurrenceEndUtc }, jmSessionId);
        }

        public Task<ResponseOperation> UpdateSysatoMeetingAsync(Int32 meetingId, MeetingData meeting, String jmSessionId = null)
        {
            return SendAsync<ResponseOperation>(HttpMethod.Put, "api/meetings/" + meetingId, meeting, jmSessionId);
        }

        public Task<ResponseOperation> GetMeetingHtmlAsync(MeetingData meeting, Boolean getHtml = true, String jmSessionId = null)
        {
            // Boolean's invariant text is True or False, so the query reads getHtml=True or
            // getHtml=False.
            return SendAsync<ResponseOperation>(HttpMethod.Post, "api/meetings/invitation?getHtml=" + getHtml.ToString(CultureInfo.InvariantCulture), meeting, jmSessionId);
        }

        public Task<StartMeetingResult> StartMeetingAsync(Int32 meetingId, String isPurlBased, String viewerCode, String jmSessionId = null)
        {
            return SendAsync<StartMeetingResult>(HttpMethod.Post, "api/meetings/" + meetingId + "/start",
                new { IsPurlBased = isPurlBased, ViewerCode = viewerCode }, jmSessionId);
        }

        public Task<OperationResult> KeepAliveAsync(String jmSessionId = null)
        {
            return SendAsync<OperationResult>(HttpMethod.Post, "api/keepalive", null, jmSessionId);
        }

        /// <summary>
        /// IsSuccess is the answer itself (true = the version is supported), so a false one is
        /// returned, not thrown.
        /// </summary>
        public Task<OperationResult> VersionCheckAsync(VersionCheckRequest versionCheckRequest)
        {
            // No session id is passed, so the version check goes out without an Authorization
            // header.
            return SendAsync<OperationResult>(HttpMethod.Post, "api/versioncheck", versionCheckRequest, null, false);
        }

        /// <summary>
        /// Does not resume on the caller's context, so a caller may wait for it synchronously.
        /// </summary>
        internal async Task<T> SendAsync<T>(HttpMethod method, string path, object body, string sessionId, bool throwOnError = true)
            where T : OperationResult
        {
            // The path is resolved relative to the base address, so a base that ends in a slash
            // keeps its last path segment and one without it loses that segment.
            var request = new HttpRequestMessage(method, new Uri(new Uri(config.BaseSysaToUrl), path));
            if (body != null)
            {
                request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
            }

            if (sessionId != null)
            {
                // Added without validation, so the session id is sent as it is, without being
                // parsed as a scheme and value.
                request.Headers.TryAddWithoutValidation("Authorization", sessionId);
            }

            HttpResponseMessage response;
            string text;
            // Transport faults and timeouts (a timeout surfaces as TaskCanceledException) become
            // DataServiceException without a result; any other exception passes through unchanged.
            try
            {
                response = await client.SendAsync(request).ConfigureAwait(false);
                text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                throw new DataServiceException("The meeting service could not be reached (" + path + ").", null, e);
            }

            T result = null;
            Exception parseError = null;
            try
            {
                // A JSON error is kept instead of thrown, so an HTTP error status is reported
                // first even when its body is not JSON.
                result = JsonConvert.DeserializeObject<T>(text);
            }
            catch (JsonException e)
            {
                parseError = e;
            }

            // The service's own Message is preferred; otherwise the text names the status code,
            // e.g. a 404 on api/profile gives "The meeting service answered 404 (api/profile)."
            if (!response.IsSuccessStatusCode)
            {
                throw new DataServiceException(result != null && result.Message != null ? result.Message
                    : string.Format("The meeting service answered {0} ({1}).", (int)response.StatusCode, path), result);
            }

            // A success status with no result means the body was empty or couldn't be read as T;
            // parseError is null in the empty case.
            if (result == null)
            {
                throw new SysaToResponseException(DataError.UnableToParseResponse, parseError, "The meeting service's answer can't be read (" + path + ").");
            }

            // With throwOnError false, as VersionCheckAsync passes, a result whose IsSuccess is
            // false goes back to the caller.
            if (throwOnError && !result.IsSuccess)
            {
                throw new DataServiceException(result.Message ?? "The meeting service answered with an error (" + path + ").", result);
            }

            return result;
        }
    }
}
