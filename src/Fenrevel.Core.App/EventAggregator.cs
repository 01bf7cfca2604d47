using System.Collections.Generic;
using System.Linq;

namespace Fenrevel.Core.App
{
    public interface IEventAggregator
    {
        TEvent GetEvent<TEvent>() where TEvent : EventBase, new();
    }

    /// <summary>
    /// One event object per event type, shared by publishers and subscribers.
    /// </summary>
    public sealed class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEvent GetEvent<TEvent>() where TEvent : EventBase, new()
        {
            lock (_events)
            {
                if (!_events.TryGetValue(typeof(TEvent), out var e))
                {
                    _events[typeof(TEvent)] = e = new TEvent();
                }

                return (TEvent)e;
            }
        }
    }

    public abstract class EventBase
    {
        private readonly List<Delegate> _subscribers = new List<Delegate>();

        protected IDisposable SubscribeCore(Delegate action)
        {
            lock (_subscribers)
            {
                _subscribers.Add(action);
            }

            return new Subscription(() =>
            {
                lock (_subscribers)
                {
                    _subscribers.Remove(action);
                }
            });
        }

        protected IEnumerable<T> GetSubscribers<T>() where T : Delegate
        {
            lock (_subscribers)
            {
                return _subscribers.OfType<T>().ToList();
            }
        }

        private sealed class Subscription(Action unsubscribe) : IDisposable
        {
            public void Dispose() => unsubscribe();
        }
    }

    public class PubSubEvent : EventBase
    {
        public IDisposable Subscribe(Action action) => SubscribeCore(action);

        public void Publish() => GetSubscribers<Action>().ToList().ForEach(a => a());
    }

    public class PubSubEvent<TPayload> : EventBase
    {
        public IDisposable Subscribe(Action<TPayload> action) => SubscribeCore(action);

        public void Publish(TPayload payload) => GetSubscribers<Action<TPayload>>().ToList().ForEach(a => a(payload));
    }
}
