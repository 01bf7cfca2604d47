/*
 * Two-queue buffer between the logging threads and one consumer. Producers add to the active queue
 * under a lock, and Service flips the active index, then drains the queue it just retired through
 * the callback.
 */
namespace Fenrevel.Core.Logging.Util;

internal sealed class InterthreadQueue<T>
{
    private readonly object _lock = new();
    private readonly Queue<T>[] _queue = { new(), new() };
    private bool _dataReady;
    private int _addQueue;

    public void Enqueue(T toAdd)
    {
        lock (_lock)
        {
            _queue[_addQueue].Enqueue(toAdd);
            _dataReady = true;
        }
    }

    public void Service(Action<T> action)
    {
        if (_dataReady)
        {
            var readQueue = _addQueue;

            lock (_lock)
            {
                _addQueue ^= 1; // 0 -> 1, 1 -> 0.
                _dataReady = false;
            }

            while (_queue[readQueue].Count != 0)
            {
                action.Invoke(_queue[readQueue].Dequeue());
            }
        }
    }
}
