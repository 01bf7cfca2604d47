using System;
using System.Collections.Generic;
using System.Threading;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// A facility to handle command line requests from separate application instances.
    /// </summary>
    internal sealed class AppCommandLine : IDisposable
    {
        private readonly List<ICommandLineHandler> _handlers = new List<ICommandLineHandler>();
        private readonly AutoResetEvent _waitHandle = new AutoResetEvent(true);

        /// <summary>
        /// Routes the specified command line strings to registered handlers.
        /// </summary>
        /// <param name="commandLine">The command line strings to route to handlers.</param>
        public void Route(string[] commandLine)
        {
            // Zero-timeout wait: if a route is already in progress, this request is dropped rather
            // than queued.
            if (_waitHandle.WaitOne(0))
            {
                // Handlers run in registration order; one that throws ends the loop and skips Set,
                // so every later request is dropped as well.
                _handlers.ForEach(handler => handler.OnRunning(commandLine));
                // Releases the gate so the next request can be routed; the event starts signalled
                // so the first request passes.
                _waitHandle.Set();
            }
        }

        /// <summary>
        /// Registers the specified command line handler, which will receive routed command line requests
        /// from separate application instances.
        /// </summary>
        /// <param name="handler">
        /// The <see cref="ICommandLineHandler"/> receive routed command line requests from separate application instances.
        /// </param>
        public void Register(ICommandLineHandler handler)
        {
            // Not guarded by the gate, so handlers should be registered before Start begins
            // accepting messages.
            _handlers.Add(handler);
        }

        public void Dispose()
        {
            _handlers.Clear();
        }
    }
}
