using System.Collections.Concurrent;

namespace Fenrevel.RennoVex.Util
{
    /// <summary>
    /// Base class of the data handed with a queued call.
    /// </summary>
    public class ServiceQueueArgs
    {
    }

    /// <summary>
    /// Calls queued from any thread, run later on the thread that calls Service.
    /// </summary>
    public class ServiceQueue
    {
        public delegate void ServiceQueueCallback(ServiceQueueArgs args);

        private readonly ConcurrentQueue<(ServiceQueueCallback Callback, ServiceQueueArgs Args)> _queue = new();

        public void Add(ServiceQueueCallback callback, ServiceQueueArgs args)
        {
            _queue.Enqueue((callback, args));
        }

        /// <summary>
        /// Runs every call queued so far; true when there was one.
        /// </summary>
        public bool Service()
        {
            var busy = false;
            while (_queue.TryDequeue(out var item))
            {
                busy = true;
                item.Callback?.Invoke(item.Args);
            }

            return busy;
        }
    }
}
