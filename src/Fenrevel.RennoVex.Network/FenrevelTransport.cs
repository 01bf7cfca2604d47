using Fenrevel.Core.App;
using Fenrevel.RennoVex.Protocols.Runtime;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Threading;
using System.Threading.Tasks;

namespace Fenrevel.RennoVex.Network;

/// <inheritdoc />
public sealed class FenrevelTransport : IDisposable
{
	private const int HashSize = 32;
	private readonly object _lock = new object();
	private readonly IApplicationExit _exiter;
	private byte[] _readBuffer = new byte[8192];
	private IncomingQueue<BufferedData> ReadBlocks { get; } = new IncomingQueue<BufferedData>();
	private int _readSize;
	private CancellationTokenSource _readToken;
	private bool _cancelWrite;
	private bool _receivedLately;
	private int _sequence = 1;
	private ReaderWriterLock _closeGuard = new ReaderWriterLock();
	private Socket _sock;
	private SslStream _stream;
	private BackgroundWorker _blockReaderWorker = new BackgroundWorker();
	private bool _done, _disposed;
	private PriorityBuffers _outgoingBuffers;
	private ProtocolBuffer _current = new ProtocolBuffer();
      
	/// <inheritdoc />
	public FenrevelTransport(Socket sock, SslStream stream, IApplicationExit exiter)
	{
		_sock = sock;
		_stream = stream;
		_exiter = exiter;
		_outgoingBuffers = new PriorityBuffers();

		_blockReaderWorker.DoWork += DoReadBlocks;
		_blockReaderWorker.RunWorkerAsync();
	}

	/// <summary>
	/// Gets a value indicating whether this instance can pump.
	/// </summary>
	/// <value><see langword="true"/> if this instance can pump; otherwise, <see langword="false"/>.</value>
	public bool CanPump
		=> _outgoingBuffers != null;

	/// <summary>Releases resources related to this instance.</summary>
	public void Dispose()
	{
		if (_disposed)
			return;
		_disposed = true;

		try
		{
			// A timeout throws and is swallowed, so teardown still runs without the lock.
			// ReleaseWriterLock then throws if the lock was never taken.
			_closeGuard.AcquireWriterLock(2000);
		}
		catch
		{
		}

		// The stream is detached before closing, so the reader loop sees null and reports "Read
		// failure 2" instead of using a closed stream.
		var strm = _stream;
		_stream = null;
		var readToken = _readToken;
		_readToken = null;
		_cancelWrite = true;
		_outgoingBuffers?.Stop();
		readToken?.Cancel();

		strm?.Close();
		readToken?.Dispose();
		strm?.Dispose();

		_closeGuard.ReleaseWriterLock();

		// Queue teardown happens under _lock, so DoIO cannot swap in a fresh PriorityBuffers at
		// the same moment.
		lock(_lock)
		{
			_outgoingBuffers?.Clear();
			_outgoingBuffers?.Dispose();
			_outgoingBuffers = null;
			_blockReaderWorker?.Dispose();
			ReadBlocks?.Dispose();
		}
	}

	/// <summary>
	/// Determines whether cancellation has been requested for the specified token.
	/// </summary>
	/// <param name="token">The cancellation token.</param>
	/// <returns><c>true</c> if cancellation was requested; otherwise, <c>false</c>.</returns>
	public static bool IsCancellationRequested(CancellationToken token)
		=> token.IsCancellationRequested;

	/// <summary>Enqueues the specified buffered data.</summary>
	/// <param name="b">The buffered data.</param>
	public void Enqueue(ProtocolBuffer b)
		=> _outgoingBuffers.Enqueue(b);

	/// <summary>Enqueues the specified buffered data.</summary>
	/// <param name="b">The buffered data.</param>
	public void Enqueue(BufferedData b)
		=> ReadBlocks.Enqueue(b);

	/// <summary>Gets the incoming message handler.</summary>
	public Func<ProtocolBuffer, CancellationToken, Task> IncomingMessageHandler { get; set; }

	/// <summary>
	/// Waits for the send buffer to empty out.
	/// </summary>
	/// <returns></returns>
	public async Task WaitSent()
	{
		// A missing buffer set counts as empty, so the wait ends once Dispose has run.
		while (Connected && !(_outgoingBuffers?.Empty ?? true))
			await Task.Delay(10).ConfigureAwait(false);
	}

	/// <summary>Gets a value indicating whether this <see cref="FenrevelTransport" /> is connected.</summary>
	/// <value>
	/// <c>true</c> if connected; otherwise, <c>false</c>.
	/// </value>
	public bool Connected
	{
		get
		{
			return (_sock != null) && !_done;
		}
	}

	/// <summary>Cancels this instance.</summary>
	public void Cancel()
	{
		_readToken?.Cancel();
		_cancelWrite = true;
		_outgoingBuffers?.Stop();
	}

	/// <summary>
	/// Performs input and output.
	/// </summary>
	/// <param name="token">The token.</param>
	/// <returns></returns>
	public async Task DoIO(CancellationToken token)
	{
		if (_cancelWrite)
			return;

		CancellationTokenSource source = null;

		try
		{
			// The reader lock is held while the token is created, so Dispose cannot tear the
			// stream down halfway through setup. If acquisition fails, source stays null and no IO
			// runs.
			_closeGuard.AcquireReaderLock(2000);

			// for early cancel
			_readToken = new CancellationTokenSource();
			source = CancellationTokenSource.CreateLinkedTokenSource(token, _readToken.Token);

			_cancelWrite = false;
		}
		catch
		{
		}
		finally
		{
			_closeGuard.ReleaseReaderLock();
		}

		if (source != null)
		{
			_outgoingBuffers?.Start();

			var tRead = Read(source);
			var tWrite = Write(source.Token);

			await Task.WhenAll(tRead.WithLoggingAndStop(_exiter),
				tWrite.WithLoggingAndStop(_exiter)).ConfigureAwait(false);

			// After both loops end, queued traffic is dropped and a new buffer set is made so the
			// next DoIO starts clean. This is skipped if Dispose already nulled it.
			lock (_lock)
			{
				if (_outgoingBuffers != null)
				{
					_outgoingBuffers?.Clear();
					_outgoingBuffers = new PriorityBuffers();
					ReadBlocks.Clear();
				}
			}
		}

		var rt = _readToken;
		_readToken = null;
		rt?.Dispose();
		source?.Dispose();

		_done = true;
	}

	/// <summary>Gets a value indicating whether this <see cref="FenrevelTransport" /> received new information in the
	/// buffer lately.</summary>
	/// <value><c>true</c> if received lately; otherwise, <c>false</c>.</value>
	public bool ReceivedLately
	{
		get
		{
			// Reading this property clears the flag, so each true is reported only once. A second
			// read returns false until new data arrives.
			bool val = _receivedLately;
			_receivedLately = false;
			return val;
		}
		set
		{
			_receivedLately = value;
		}
	}

	/// <summary>
	/// Reads blocks from the stream and queues them.
	/// </summary>
	private void DoReadBlocks(object sender, DoWorkEventArgs e)
	{
		// This runs on a background worker and blocks on the stream. Every failure path enqueues
		// one null block, which makes ReadOne stop and cancel the transport.
		while (true)
		{
			int totuls = 0;
			var buf = new BufferedData();

			// Stream.Read may return fewer bytes than requested, so the loop keeps reading until a
			// whole PacketSize block is filled.
			while (totuls < BufferedData.PacketSize)
			{
				try
				{
					if (_stream != null)
					{
						int lbytes = _stream.Read(buf.Data, totuls, BufferedData.PacketSize - totuls);

						if (lbytes == 0)
						{
							Logger.Log("Read failure 1");
							Enqueue((BufferedData)null);
							return;
						}
						else
						{
							totuls += lbytes;
						}
					}
					else
					{
						Logger.Log("Read failure 2");
						Enqueue((BufferedData)null);
						return;
					}
				}
				catch (IOException ex)
				{
					Logger.Log("Read failure 3: " + ex.ToString());
					Enqueue((BufferedData)null);
					return;
				}
				catch (SocketException ex)
				{
					Logger.Log("Read failure 4: " + ex.ToString());
					Enqueue((BufferedData)null);
					return;
				}
				catch (ObjectDisposedException ex)
				{
					Logger.Log("Read failure 5: " + ex.ToString());
					Enqueue((BufferedData)null);
					return;
				}
			}

			// Incoming blocks are always treated as completely filled. The true message length
			// comes from the header later.
			buf.WritePosition = BufferedData.Max;
			Enqueue(buf);
		}
	}

	/// <summary>
	/// Reads the block.
	/// </summary>
	/// <param name="token">The token.</param>
	/// <returns></returns>
	private async Task<BufferedData> ReadBlock(CancellationToken token)
	{
		BufferedData bin;

		try
		{
			bin = await ReadBlocks.Dequeue(token).ConfigureAwait(false);
		}
		catch (OperationCanceledException)
		{
			bin = null;
		}
		catch (Exception ex)
		{
			// Any error other than cancellation is logged and ends the application, not just this
			// connection.
			TaskExceptionLogger.Log(ex);
			_exiter.Exit();
			bin = null;
		}

		return bin;
	}

	/// <summary>
	/// Writes the specified buffer.
	/// </summary>
	/// <param name="buffer">The buffer.</param>
	/// <returns></returns>
	private async Task WriteBlock(BufferedData buffer)
	{
		if (_stream != null)
		{
			try
			{
				// Always writes a full PacketSize block, whatever the message fills, so the peer
				// can read fixed-size blocks.
				await _stream.WriteAsync(buffer.Data, 0, BufferedData.PacketSize)
					.ConfigureAwait(false);
			}
			catch (SocketException ex)
			{
				Logger.Log("Write failure 1: " + ex.ToString());
				Cancel();
			}
			catch (IOException ex)
			{
				Logger.Log("Write failure 2: " + ex.ToString());
				Cancel();
			}
			catch (OperationCanceledException ex)
			{
				Logger.Log("Write failure 3: " + ex.ToString());
				Cancel();
			}
			catch (ObjectDisposedException ex)
			{
				Logger.Log("Write failure 4: " + ex.ToString());
				Cancel();
			}
		}
	}

	/// <summary>Calculates the hash.</summary>
	/// <param name="msg">The messages.</param>
	/// <returns>The hash.</returns>
	private static byte[] CalculateHash(ProtocolBuffer msg)
	{
		var ot = new RoutableBuffer(msg,
			20u);

		int len = (int)ot.MessageLength();
		// Splits the message length into full blocks and a rest. For example, with Max 1000 and
		// len 2500 that is 2 full blocks plus 500 bytes.
		int blocks = len / BufferedData.Max;
		int blockRest = len % BufferedData.Max;

		using (var sha = SHA256.Create())
		{
			int iters = 0;

			foreach (var mbuf in msg)
			{
				if (iters++ < blocks)
				{
					// Full blocks are hashed over PacketSize, so the index bytes are part of the
					// hash as well.
					sha.TransformBlock(mbuf.Data, 0,
						BufferedData.PacketSize, mbuf.Data, 0);
				}
				else if (blockRest == 0)
				{
					break;
				}
				else
				{
					// The last partial block covers its index bytes plus the rest, so trailing
					// padding and any hash already appended stay out.
					sha.TransformBlock(mbuf.Data, 0,
						BufferedData.IndexSize + blockRest,
						mbuf.Data, 0);
					break;
				}
			}

			sha.TransformFinalBlock(msg.First().Data, 0, 0);
			// The buffer is cut back to the message length, dropping a received hash, so the
			// caller gets the bare message.
			msg.Trunc(len);

			return sha.Hash;
		}
	}

	/// <summary>
	/// Constructs and incoming message.
	/// </summary>
	/// <param name="buffer">The buffer.</param>
	/// <returns></returns>
	private ProtocolBuffer ConstructIncoming(BufferedData buffer)
	{
		ReceivedLately = true;

		// Blocks must arrive numbered 1, 2, 3 and so on. Any gap or repeat throws away the partial
		// message and restarts at 1.
		if ((long)buffer.Index == _sequence++)
		{
			_current.Add(buffer);

			var ob = new RoutableBuffer(_current,
				20u);

			// The message is complete only when the data covers the header length plus the 32-byte
			// trailing hash.
			if (_current.Length >= ob.MessageLength() + HashSize)
			{
				_current.ReadPosition = (int)ob.MessageLength();
				byte[] hash = new byte[HashSize];
				int offset = 0, cnt = HashSize;
				_current.Get(hash, ref offset, ref cnt);
				_current.ReadPosition = 0;

				var myHash = CalculateHash(_current);

				// Sequence and buffer are reset before the hash check, so a mismatched message is
				// silently dropped and the next one starts fresh.
				_sequence = 1;

				var msg = _current;
				_current = new ProtocolBuffer();

				if (hash.SequenceEqual(myHash))
					return msg;
			}
		}
		else
		{
			_current = new ProtocolBuffer();
			_sequence = 1;
		}

		return null;
	}

	private async Task Read(CancellationTokenSource source)
	{
		while (!source.IsCancellationRequested)
		{
			// Resets the linked source only if it has not already been cancelled; a pending cancel
			// still ends the loop.
			source.TryReset();
			var msg = await ReadOne(source.Token).ConfigureAwait(false);

			if (msg != null && !source.IsCancellationRequested)
				await IncomingMessageHandler(msg, source.Token).ConfigureAwait(false);
		}
	}

	public async Task<ProtocolBuffer> ReadInitial(CancellationToken token)
	{
		ProtocolBuffer msg = null;
			
		// _readToken is exposed while this runs, so Cancel can stop the initial read early.
		using (_readToken = new CancellationTokenSource())
		using (var linkedSource = CancellationTokenSource.CreateLinkedTokenSource(token, _readToken.Token))
		{
			msg = await ReadOne(linkedSource.Token).ConfigureAwait(false);
		}

		_readToken = null;
		return msg;
	}

	/// <summary>
	/// Reads one message.
	/// </summary>
	/// <returns></returns>
	public async Task<ProtocolBuffer> ReadOne(CancellationToken token)
	{
		ProtocolBuffer msg = null;

		while (msg == null && !IsCancellationRequested(token))
		{
			var buf = await ReadBlock(token).WithLoggingAndStop(_exiter);

			if (buf != null)
			{
				msg = ConstructIncoming(buf);
			}
			else
			{
				// A null block means the reader ended or failed, so both directions are stopped.
				Cancel();
				break;
			}
		}

		return msg;
	}

	/// <summary>Writes one message from FenrevelTransport.</summary>
	/// <param name="msg">The message.</param>
	/// <returns>Task.</returns>
	public async Task WriteOne(ProtocolBuffer msg)
	{
		// do the hash
		var hash = CalculateHash(msg);

		// add it to the end of message
		int time = 0, space = HashSize;
		// The hash is written after the message body. The receiver finds it at MessageLength and
		// checks against the same range.
		msg.Put(hash, ref time, ref space);

		// pump it out
		foreach (var buffer in msg)
		{
			await WriteBlock(buffer).ConfigureAwait(false);

			// Stops mid-message once a write fails, because Cancel sets this flag.
			if (_cancelWrite)
				break;
		}
	}

	private async Task Write(CancellationToken token)
	{
		while (!_cancelWrite)
		{
			ProtocolBuffer buf = await _outgoingBuffers.Dequeue(token)
				.ConfigureAwait(false);
			if (buf != null)
				await WriteOne(buf).ConfigureAwait(false);
		}
	}
}
