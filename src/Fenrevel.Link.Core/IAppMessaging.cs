using System;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// App messaging
    /// </summary>
    public interface IAppMessaging : IDisposable
    {
        /// <summary>
        /// Requests save.
        /// </summary>
        void SaveRequested();
        /// <summary>
        /// Called when [save requested].
        /// </summary>
        /// <param name="action">The action.</param>
        IDisposable OnSaveRequested(Action action);
        /// <summary>
        /// Save response.
        /// </summary>
        /// <param name="success">if set to <c>true</c> [success].</param>
        void SaveResponse(bool success);
        /// <summary>
        /// Called when [save response].
        /// </summary>
        /// <param name="action">The action.</param>
        IDisposable OnSaveResponse(Action<bool> action);
        /// <summary>
        /// Publishes whether any device currently has errors.
        /// </summary>
        void DeviceErrorUpdated(bool hasErrors);
        /// <summary>
        /// Registers a handler for device error updates; disposing the returned object ends the
        /// subscription.
        /// </summary>
        IDisposable OnDeviceErrorUpdated(Action<bool> action);
    }
}
