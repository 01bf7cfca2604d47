/*
 * Implements an asynchronous producer/consumer queue in which the semaphore's count tracks the
 * items waiting. Enqueue adds an item and releases the semaphore once, and Dequeue awaits the
 * semaphore before taking an item. Enqueue, Dequeue, Clear and Dispose all lock _messages to keep
 * the queue and the count in step.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.Network
{
    internal sealed class IncomingQueue<T> : IDisposable
    {
        private SemaphoreSlim _semaphore = new(0, int.MaxValue);
        private ConcurrentQueue<T> _messages = new();

        #region Construction

        public IncomingQueue()
        {
        }

        #endregion Construction

        #region Operations

        public void Clear()
        {
            lock (_messages)
            {
                _messages.Clear();
                // Drains the count with synchronous waits so it again matches the now empty queue.
                while ((_semaphore?.CurrentCount ?? 0) > 0)
                {
                    _semaphore?.Wait();
                }
            }
        }

        public void Enqueue(T data)
        {
            lock (_messages)
            {
                _messages.Enqueue(data);
                _ = _semaphore?.Release();
            }
        }

        public async Task<T> Dequeue(CancellationToken cancellationToken)
        {
            if (!cancellationToken.IsCancellationRequested)
            {
                await _semaphore?.WaitAsync(cancellationToken);
                if (!cancellationToken.IsCancellationRequested)
                {
                    lock (_messages)
                    {
                        if (_messages.Count == 0)
                        {
                            // Reached when a semaphore release has no item behind it, as when
                            // Dispose wakes a waiter; the caller then gets default(T).
                            return default;
                        }
                        if (_messages.TryDequeue(out var result))
                        {
                            return result;
                        }
                    }
                }
            }
            return default;
        }
        #endregion Operations
        #region IDisposable

        public void Dispose()
        {
            lock (_messages)
            {
                _messages.Clear();
                // Wakes one pending Dequeue before disposal; afterwards the null-conditional calls
                // make Enqueue and Clear skip the semaphore.
                _ = _semaphore?.Release();
                _semaphore?.Dispose();
                _semaphore = null;
            }
        }

        #endregion IDisposable
    }
}
