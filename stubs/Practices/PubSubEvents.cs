// Stand-in for Prism 5's event aggregator (Microsoft.Practices.Prism.PubSubEvents): one event object
// per event type, subscriptions with thread options and filters. Subscribers are always held strongly.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Microsoft.Practices.Prism.PubSubEvents
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }

    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

        // The context of the creating thread; UIThread subscribers are posted to it.
        private readonly SynchronizationContext uiContext = SynchronizationContext.Current;

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (events)
            {
                EventBase existing;
                if (!events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType { UIContext = uiContext };
                    events.Add(typeof(TEventType), existing);
                }
                return (TEventType)existing;
            }
        }
    }

    /// <summary>Identifies one subscription, for <see cref="PubSubEvent{TPayload}.Unsubscribe"/>.</summary>
    public sealed class SubscriptionToken
    {
    }

    public abstract class EventBase
    {
        /// <summary>Where UIThread subscribers run; null runs them on the publisher's thread.</summary>
        internal SynchronizationContext UIContext { get; set; }
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        private readonly List<Subscription> subscriptions = new List<Subscription>();

        public SubscriptionToken Subscribe(Action<TPayload> action)
        {
            // In Prism, this default subscription holds the subscriber weakly, so it stops
            // receiving once collected; this stub keeps it alive, as if
            // keepSubscriberReferenceAlive were true.
            return Subscribe(action, ThreadOption.PublisherThread, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption)
        {
            return Subscribe(action, threadOption, false, null);
        }

        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive)
        {
            return Subscribe(action, threadOption, keepSubscriberReferenceAlive, null);
        }

        /// <summary>
        /// Subscribes <paramref name="action"/>; <paramref name="filter"/> (if any) is asked on every
        /// publish, on the publisher's thread. The subscriber is always kept alive.
        /// </summary>
        public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption, bool keepSubscriberReferenceAlive, Predicate<TPayload> filter)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            var subscription = new Subscription
            {
                Token = new SubscriptionToken(),
                Action = action,
                ThreadOption = threadOption,
                Filter = filter
            };
            lock (subscriptions)
            {
                subscriptions.Add(subscription);
            }
            return subscription.Token;
        }

        public void Unsubscribe(SubscriptionToken token)
        {
            lock (subscriptions)
            {
                foreach (var subscription in subscriptions.FindAll(s => s.Token == token))
                {
                    subscription.Removed = true;
                    subscriptions.Remove(subscription);
                }
            }
        }

        public void Publish(TPayload payload)
        {
            // A snapshot, so that subscribers may subscribe or unsubscribe while being called; one
            // unsubscribed meanwhile is skipped.
            Subscription[] current;
            lock (subscriptions)
            {
                current = subscriptions.ToArray();
            }
            foreach (var subscription in current)
            {
                // Prism calls every subscriber in its snapshot, even one unsubscribed during this
                // publish; this stub skips it.
                if (subscription.Removed || (subscription.Filter != null && !subscription.Filter(payload)))
                {
                    continue;
                }
                var action = subscription.Action;
                switch (subscription.ThreadOption)
                {
                    // Prism throws when a UIThread subscription is made on an aggregator created
                    // without a synchronization context; this stub accepts it, and it falls to the
                    // default case.
                    case ThreadOption.UIThread when UIContext != null:
                        UIContext.Post(_ => action(payload), null);
                        break;
                    case ThreadOption.BackgroundThread:
                        Task.Run(() => action(payload));
                        break;
                    default:
                        action(payload);
                        break;
                }
            }
        }

        private sealed class Subscription
        {
            public SubscriptionToken Token;
            public Action<TPayload> Action;
            public ThreadOption ThreadOption;
            public Predicate<TPayload> Filter;
            public volatile bool Removed;
        }
    }
}
