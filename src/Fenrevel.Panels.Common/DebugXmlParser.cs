/*
 * Frames outgoing debug commands as ASCII text and hands them to the transport. Incoming reply
 * strings are handed in through `Enqueue` and buffered in a concurrent queue. `Dequeue` polls that
 * queue every 10 ms for up to 30 seconds and returns the empty string on timeout. `SimpleResponse`
 * builds on `Dequeue` to check a one-byte acknowledgement.
 */
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Text;

namespace Fenrevel.Panels.Common;

public sealed class DebugXmlParser
{
	private readonly ITransport _transport;
	private readonly ConcurrentQueue<string> _queue = new ConcurrentQueue<string>();
	private readonly TimeSpan _overallTimeout = TimeSpan.FromSeconds(30.0);

	public DebugXmlParser(ITransport transport)
	{
		_transport = transport;
	}

	public void Clear()
	{
		while (_queue.Count != 0)
		{
			_queue.TryDequeue(out _);
		}
	}

	public void Enqueue(string elem)
	{
		// Everything from the first carriage return onward is dropped, so "0001\r\n" is stored as
		// "0001".
		var pos = elem.IndexOf('\r');

		if (pos >= 0)
		{
			elem = elem.Substring(0, pos);
		}

		_queue.Enqueue(elem);
	}

	public async Task<string> Dequeue()
	{
		var overallTimer = new Stopwatch();

		overallTimer.Start();

		// The timer restarts on each call, so every `Dequeue` can wait the full 30 seconds.
		while (overallTimer.ElapsedMilliseconds < _overallTimeout.TotalMilliseconds)
		{
			if (_queue.TryDequeue(out var retVal))
			{
				return retVal;
			}

			await Task.Delay(10);
		}

		return string.Empty;
	}

	public void SendCommand(string command)
	{
		// The prefix is the command's character count; `SendCommand("0001")` sends "<debug
		// data>00040001</debug data>".
		string commandLength = command.Length.ToString("X4");

		command = "<debug data>" + commandLength + command + "</debug data>";
		var sendData = Encoding.ASCII.GetBytes(command);

		_transport.Send(sendData);
	}

	public async Task<bool> SimpleResponse(string command)
	{
		// The result is true only for the exact reply "0001" followed by the opcode, so a
		// timeout's empty string yields false.
		bool retVal = (await Dequeue()) == ("0001" + command);

		return retVal;
	}
}
