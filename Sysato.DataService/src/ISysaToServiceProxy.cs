/*
 * Declares an asynchronous contract for talking to the service: authentication, one-time login
 * tickets, profile and product loading, viewer codes, creating, cancelling, updating and starting
 * meetings, meeting HTML, keep-alive and version checks. Every member except the version check
 * takes an optional session identifier that defaults to null, and each returns a task for its
 * response model.
 */
using System;
using System.Threading.Tasks;
using Sysato.Outlook.Infrastructure.Models;
using Sysato.Outlook.Infrastructure.Models.Requests;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace Sysato.DataService
{
	public interface ISysaToServiceProxy
	{
		Task<AuthenticationResponse> AuthenticateAsync(String ticket, String jmSessionId = null);
		Task<OneTimeLoginTicketObject> GetOneTimeLoginTicketAsync(String jmSessionId = null);
		Task<ResponseOperation> LoadProfileAsync(String jmSessionId = null);
		Task<ResponseOperation> LoadProductAsync(String jmSessionId = null);
		Task<ViewerCodeResponseOperation> GetViewerCodeAsync(String jmSessionId = null);
		Task<ResponseOperation> CreateSysatoMeetingAsync(MeetingData meeting, String jmSessionId = null);
		Task<ResponseOperation> CancelSysatoMeetingAsync(Int32 meetingId, String jmSessionId = null);
		/// <summary>
		/// The recurrence end is nullable, so callers may pass null when they have no end date.
		/// </summary>
		Task<ResponseOperation> CancelSysatoMeetingOccurrenceAsync(Int32 meetingId, DateTime originalDate, DateTime? recurrenceEndUtc, String jmSessionId = null);
		Task<ResponseOperation> UpdateSysatoMeetingAsync(Int32 meetingId, MeetingData meeting, String jmSessionId = null);
		/// <summary>
		/// getHtml defaults to true when callers omit it.
		/// </summary>
		Task<ResponseOperation> GetMeetingHtmlAsync(MeetingData meeting, Boolean getHtml = true, String jmSessionId = null);
		Task<StartMeetingResult> StartMeetingAsync(Int32 meetingId, String isPurlBased, String viewerCode, String jmSessionId = null);
		Task<OperationResult> KeepAliveAsync(String jmSessionId = null);
		/// <summary>
		/// This is the only member with no session identifier parameter.
		/// </summary>
		Task<OperationResult> VersionCheckAsync(VersionCheckRequest versionCheckRequest);
	}
}
