using Fenrevel.RennoVex.Protocols.Runtime;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.Network
{
	/// <summary>
	/// Class for priority buffers used by FenrevelTransport.
	/// </summary>
	internal sealed class PriorityBuffers : IDisposable
	{
		#region Message
		/// <summary>
		/// Number of priorities.
		/// </summary>
		public const int Priorities = 4;

		/// <summary>
		/// The lock.
		/// </summary>
		private readonly object _lock = new();

		/// <summary>
		/// The semaphore.
		/// </summary>
		private SemaphoreSlim _semaphore = new SemaphoreSlim(0, int.MaxValue);

		/// <summary>
		/// Cancellation token source.
		/// </summary>
		private CancellationTokenSource _cts = new CancellationTokenSource();

		/// <summary>
		/// The queues.
		/// </summary>
		private Queue<ProtocolBuffer>[] Messages { get; }
			=
				[
					new Queue<ProtocolBuffer>(),
					new Queue<ProtocolBuffer>(),
					new Queue<ProtocolBuffer>(),
					new Queue<ProtocolBuffer>()
				];

		/// <summary>
		/// Whether we are in use.
		/// </summary>
		private bool _inUse = false;

		/// <summary>
		/// Whether we are running.
		/// </summary>
		private bool _running = false;
		#endregion

		#region Runtime
		/// <summary>
		/// Gets or sets the enqueue event handler.
		/// </summary>
		/// <value>
		/// The enqueue event handler.
		/// </value>
		internal Action OnEnqueue { get; set; }

		/// <summary>
		/// Gets a value indicating whether this <see cref="PriorityBuffers"/> is empty.
		/// </summary>
		/// <value>
		///   <c>true</c> if empty; otherwise, <c>false</c>.
		/// </value>
		internal bool Empty
		{
			get
			{
				lock (_lock)
				{
					// "Empty" here means nothing enqueued since the last ResetInUse, or not
					// running; it does not mean the queues are actually empty.
					return !_inUse || !_running;
				}
			}
		}

		/// <summary>
		/// Starts this instance.
		/// </summary>
		internal void Start()
		{
			if (!_running)
			{
				lock (_lock)
				{
					// The old source is cancelled before being replaced, so waiters from an
					// earlier run end with null and cannot take new items.
					_cts.Cancel();
					_cts.Dispose();
					_cts = new CancellationTokenSource();
					_running = true;
				}
			}
		}

		/// <summary>
		/// Stops this instance.
		/// </summary>
		internal void Stop()
		{
			lock (_lock)
			{
				_running = false;
				_cts?.Cancel();
				// The extra release wakes a waiter blocked in WaitAsync, so it sees the cancel.
				_semaphore?.Release();
			}
		}

		/// <summary>
		/// Clears this instance.
		/// </summary>
		internal void Clear()
		{
			lock (_lock)
			{
				for (int i = 0; i < Priorities; i++)
					Messages[i].Clear();

				_inUse = false;

				// Drains the count so it matches the now-empty queues. Otherwise a later Dequeue
				// would wake and find nothing.
				while ((_semaphore?.CurrentCount ?? 0) != 0)
					_semaphore?.Wait();
			}
		}

		/// <summary>
		/// Resets the in use flag.
		/// </summary>
		public void ResetInUse() => _inUse = _semaphore.CurrentCount != 0;

		/// <summary>
		/// Enqueues the specified buffer.
		/// </summary>
		/// <param name="b">The bufefr.</param>
		internal void Enqueue(ProtocolBuffer b)
		{
			lock (_lock)
			{
				// After Stop or Dispose, new messages are dropped without notice.
				if (_cts == null || _cts.IsCancellationRequested)
					return;

				var rb = new RoutableBuffer(b, 20u);
				// The masked priority flags index the queue array, so the mask must produce values
				// below Priorities. Index 0 is the highest priority.
				uint priority = rb.Flags() & RoutableBuffer.FlagsPriorityMask;
				_inUse = true;
				Messages[priority].Enqueue(b);
				_semaphore.Release();
			}

			OnEnqueue?.Invoke();
		}

		/// <summary>
		/// Dequeues the next buffer.
		/// </summary>
		/// <returns>The buffer dequeued.</returns>
		internal ProtocolBuffer DequeueInternal()
		{
			// Always serves the lowest index first, so a steady stream of high-priority messages
			// can starve the rest.
			for (int i = 0; i < Priorities; i++)
			{
				if (Messages[i].Count != 0)
					return Messages[i].Dequeue();
			}

			return null;
		}

		/// <summary>
		/// Dequeues without blocking.
		/// </summary>
		/// <returns>Bufer if it had one; otherwise, null.</returns>
		internal ProtocolBuffer DequeueBare()
		{
			lock (_lock)
			{
				if (_cts == null || _cts.IsCancellationRequested)
					return null;

				// Keeps the semaphore count equal to the queued total. The count is taken first
				// without blocking, so an item whose count a waiting Dequeue holds stays queued.
				if (!_semaphore.Wait(0))
					return null;

				return DequeueInternal();
			}
		}

		/// <summary>
		/// Dequeues the next buffer.
		/// </summary>
		/// <param name="token">The cancellation token.</param>
		/// <returns>The buffer dequeued.</returns>
		internal async Task<ProtocolBuffer> Dequeue(CancellationToken token)
		{
			CancellationTokenSource cts;

			lock (_lock)
			{
				if (_cts == null || _cts.IsCancellationRequested)
					return null;

				cts = CancellationTokenSource.CreateLinkedTokenSource(
					_cts.Token, token);

				// In use stays true only while releases remain unconsumed, which is what WaitSent
				// relies on.
				ResetInUse();
			}

			try
			{
				if (!cts?.IsCancellationRequested ?? false)
				{
					await _semaphore.WaitAsync(cts.Token)
						.ConfigureAwait(false);

					lock (_lock)
					{
						// A wake caused by cancellation returns null and leaves the message
						// queued.
						if (_cts == null || !cts.IsCancellationRequested)
						{
							var buf = DequeueInternal();
							if (_cts == null || !cts.IsCancellationRequested)
								return buf;
						}
					}
				}
			}
			catch
			{
			}
			finally
			{
				cts.Dispose();
			}

			return null;
		}

		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			lock (_lock)
			{
				_cts?.Cancel();
				_cts?.Dispose();
				_cts = null;
				_semaphore?.Dispose();
				_semaphore = null;
			}
		}
		#endregion
	}
}
