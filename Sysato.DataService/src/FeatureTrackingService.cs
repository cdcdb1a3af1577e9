/*
 * Buffers tracked events and identified users in two lists under one lock and posts both in one
 * request when Send runs. Send copies and empties the lists before the network call, so Track and
 * Identify don't wait on the request. If the post fails, the copied batch is put back in front of
 * anything added in the meantime, and the exception still reaches the caller.
 */
using System.Collections.Generic;
using System.Net.Http;
using Sysato.Outlook.Infrastructure.Interfaces;
using Sysato.Outlook.Infrastructure.Interfaces.Services;
using Sysato.Outlook.Infrastructure.Models.FeatureTracking;
using Sysato.Outlook.Infrastructure.Models.Responses;

namespace Sysato.DataService
{
    /// <summary>
    /// Collects tracked events and identified users and posts them to the meeting service on Send;
    /// what a failed Send could not deliver stays for the next one, and the failure is thrown.
    /// </summary>
    public class FeatureTrackingService : IFeatureTracking
    {
        /// <summary>
        /// Guards both lists; every read or change of them in this class happens inside this lock.
        /// </summary>
        private readonly object sync = new object();
        private readonly List<TrackingUser> users = new List<TrackingUser>();
        private readonly List<TrackingData> events = new List<TrackingData>();
        private readonly SysaToServiceProxy proxy;

        public FeatureTrackingService(ISysatoConfig config)
        {
            proxy = new SysaToServiceProxy(config);
        }

        public void Track(TrackingData data)
        {
            lock (sync)
            {
                events.Add(data);
            }
        }

        public void Identify(TrackingUser data)
        {
            lock (sync)
            {
                users.Add(data);
            }
        }

        public void Send()
        {
            TrackingUser[] sentUsers;
            TrackingData[] sentEvents;
            lock (sync)
            {
                // With nothing buffered, no request is made at all.
                if (users.Count == 0 && events.Count == 0)
                {
                    return;
                }

                sentUsers = users.ToArray();
                sentEvents = events.ToArray();
                users.Clear();
                events.Clear();
            }

            try
            {
                // Waits synchronously for the post; any exception from it, including an error
                // answer from the service, lands in the catch below.
                proxy.SendAsync<OperationResult>(HttpMethod.Post, "api/tracking", new { Users = sentUsers, Events = sentEvents }, null)
                    .GetAwaiter().GetResult();
            }
            catch
            {
                lock (sync)
                {
                    // Keeps the original order: the failed batch goes before entries that Track or
                    // Identify added while the request ran.
                    users.InsertRange(0, sentUsers);
                    events.InsertRange(0, sentEvents);
                }

                throw;
            }
        }
    }
}
