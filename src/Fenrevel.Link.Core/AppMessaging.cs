/*
 * Carries three kinds of in-process notices over a private event aggregator: a save request, a
 * save response with a success flag, and a device error flag. Each notice has a publish method and
 * a subscribe method. Every subscription is returned to the caller and also kept in _disposables,
 * which this object's Dispose disposes.
 */
using System;
using Fenrevel.Core.App;

namespace Fenrevel.Link.Core
{
    public sealed class AppMessaging : IAppMessaging
    {
        private readonly IEventAggregator _aggregator = new EventAggregator();
        private readonly DisposeList _disposables = new DisposeList();

        public void Dispose()
        {
            _disposables.Dispose();
        }

        void IAppMessaging.SaveRequested()
        {
            _aggregator.GetEvent<SaveRequestedEvent>().Publish();
        }

        IDisposable IAppMessaging.OnSaveRequested(Action action)
        {
            return Subscribe(() => _aggregator.GetEvent<SaveRequestedEvent>().Subscribe(action));
        }

        void IAppMessaging.SaveResponse(bool success)
        {
            _aggregator.GetEvent<SaveResponseEvent>().Publish(success);
        }

        IDisposable IAppMessaging.OnSaveResponse(Action<bool> action)
        {
            return Subscribe(() => _aggregator.GetEvent<SaveResponseEvent>().Subscribe(action));
        }

        void IAppMessaging.DeviceErrorUpdated(bool hasErrors)
        {
            _aggregator.GetEvent<DeviceErrorUpdatedEvent>().Publish(hasErrors);
        }

        IDisposable IAppMessaging.OnDeviceErrorUpdated(Action<bool> action)
        {
            return Subscribe(() => _aggregator.GetEvent<DeviceErrorUpdatedEvent>().Subscribe(action));
        }

        /// <summary>
        /// Returning the subscription lets a caller end it early, while the copy in _disposables
        /// ties any that remain to the lifetime of this instance.
        /// </summary>
        private IDisposable Subscribe(Func<IDisposable> createSubscription)
        {
            var subscription = createSubscription();
            _disposables.Add(subscription);
            return subscription;
        }

        /// <summary>
        /// The events are looked up by type, so the two bool-carrying events stay separate and a
        /// save response never reaches device-error subscribers.
        /// </summary>
        private sealed class SaveRequestedEvent : PubSubEvent { }

        private sealed class DeviceErrorUpdatedEvent : PubSubEvent<bool> { }

        private sealed class SaveResponseEvent : PubSubEvent<bool> { }
    }
}
