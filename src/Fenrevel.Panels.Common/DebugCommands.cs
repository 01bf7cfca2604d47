/*
 * Sends debug commands to SLC targets and decodes their replies. Each command is a hex text string
 * made of a two-digit opcode, the target `Slc` value in two digits and any parameters. It is sent
 * through `DebugXmlParser.SendCommand`, and the method then awaits the next queued reply through
 * `Dequeue` or `SimpleResponse`. Replies are paired with requests only by queue order, plus the
 * echoed opcode that `SimpleResponse` checks. `Clear` empties the queue so that stale replies are
 * not taken for the next command.
 */
using System.Globalization;
using System.Text;

namespace Fenrevel.Panels.Common;

/// <summary>
/// Holds one slot of a `Write` request, serialized as `Time` in two hex digits followed by `Data`
/// in two hex digits.
/// </summary>
public class DebugWriteData
{
	public DebugWriteData(SlcTimeouts t, byte d)
	{
		Time = t;
		Data = d;
	}

	public SlcTimeouts Time { get; set; }

	public byte Data { get; set; }
}

/// <summary>
/// Holds one decoded triplet from a `Read` reply. `ReadInput` treats `ChecksumValid` equal to 1 as
/// valid.
/// </summary>
public class DebugReadData
{
	public DebugReadData(byte v, byte d, byte c)
	{
		ChecksumValid = v;
		Data = d;
		Checksum = c;
	}

	public byte ChecksumValid { get; set; }

	public byte Data { get; set; }

	public byte Checksum { get; set; }
}

public class DebugCommands : IDebug
{
	/// <summary>
	/// The parser is shared by every command here; its queue supplies the reply each command waits
	/// for.
	/// </summary>
	private readonly DebugXmlParser _parser;

	public DebugCommands(DebugXmlParser parser)
	{
		_parser = parser;
	}

	public void Clear()
	{
		_parser.Clear();
	}

	public Task<bool> Pause()
	{
		return Pause(Slc.All);
	}

	public async Task<bool> Pause(Slc slc)
	{
		// `Slc.None` returns before anything is sent, so no reply is awaited or consumed.
		if (slc == Slc.None) return false;

		// The values are formatted with X2, so each fills exactly two digits only while it is in
		// 0–255; for example, slc 3 gives "0003".
		_parser.SendCommand("00" + ((int) slc).ToString("X2"));
		bool retVal = await _parser.SimpleResponse("00");
		return retVal;
	}

	public Task<bool> Resume()
	{
		return Resume(Slc.All);
	}

	public async Task<bool> Resume(Slc slc)
	{
		if (slc == Slc.None) return false;

		_parser.SendCommand("01" + ((int) slc).ToString("X2"));
		bool retVal = await _parser.SimpleResponse("01");

		return retVal;
	}

	public Task<List<DebugReadData>?> Read(int addr)
	{
		return Read(addr, SlcRegisters.Status, Slc.All);
	}


	public Task<List<DebugReadData>?> Read(int addr, SlcRegisters loc)
	{
		return Read(addr, loc, Slc.All);
	}

	public async Task<List<DebugReadData>?> Read(int addr, SlcRegisters loc, Slc slc)
	{
		if (slc == Slc.None) return null;

		// With slc 1, addr 10 and loc 2, this sends "02010A02".
		_parser.SendCommand("02" + ((int) slc).ToString("X2") + addr.ToString("X2") + ((int) loc).ToString("X2"));
		string itemDatum = await _parser.Dequeue();
		// A timeout returns the empty string, which fails the length check, so the result is null
		// rather than an exception. Any non-hex digit in an accepted reply makes `int.Parse`
		// throw.
		if ((itemDatum.Length != 52) || (itemDatum.Substring(0, 4) != "0018")) return null;

		var retVal = new List<DebugReadData>();
		// The 48 characters after the "0018" prefix form eight 6-digit triplets (valid flag, data,
		// checksum) at offsets 4, 10, …, 46.
		for (int x = 4; x < 52; x += 6)
		{
			int c = int.Parse(itemDatum.Substring(x, 2), NumberStyles.HexNumber);
			int d = int.Parse(itemDatum.Substring(x + 2, 2), NumberStyles.HexNumber);
			int cs = int.Parse(itemDatum.Substring(x + 4, 2), NumberStyles.HexNumber);

			// Only the low two bits of data are kept, and bit 1 clears bit 0, so 0x07 becomes 3
			// and then 2, while 0x01 stays 1. Data is therefore always 0, 1 or 2.
			d &= 3;

			if ((d & 2) != 0)
			{
				d &= ~1;
			}

			retVal.Add(new DebugReadData((byte) c, (byte) d, (byte) cs));
		}

		return retVal;
	}

	public Task<SlcInputStates> ReadInput(int addr)
	{
		return ReadInput(addr, SlcRegisters.Status, Slc.All);
	}

	public Task<SlcInputStates> ReadInput(int addr, SlcRegisters loc)
	{
		return ReadInput(addr, loc, Slc.All);
	}

	public async Task<SlcInputStates> ReadInput(int addr, SlcRegisters loc, Slc slc)
	{
		var read = await Read(addr, loc, slc);
		if (read == null) return SlcInputStates.Unknown;

		// Only the first of the eight triplets is used; a missing reply or an invalid flag both
		// give `Unknown`.
		if (read[0].ChecksumValid != 1)
		{
			return SlcInputStates.Unknown;
		}

		return (SlcInputStates) read[0].Data;
	}

	public Task<bool> Write(int addr, List<DebugWriteData> settings)
	{
		return Write(addr, settings, SlcRegisters.Output, Slc.All);
	}


	public Task<bool> Write(int addr, List<DebugWriteData> settings, SlcRegisters loc)
	{
		return Write(addr, settings, loc, Slc.All);
	}

	public async Task<bool> Write(int addr, List<DebugWriteData> settings, SlcRegisters loc, Slc slc)
	{
		if (slc == Slc.None) return false;
		// Exactly eight slots are required, because the loop below indexes 0–7 unconditionally.
		if (settings.Count != 8) return false;

		var param = new StringBuilder("03" + ((int)slc).ToString("X2") + addr.ToString("X2") + ((int)loc).ToString("X2"));

		for (int x = 0; x < 8; x++)
		{
			// Each slot adds four digits; for example, Time 5 and Data 1 append "0501".
			param.Append(((int)settings[x].Time).ToString("X2") + settings[x].Data.ToString("X2"));
		}

		_parser.SendCommand(param.ToString());

		bool retVal = await _parser.SimpleResponse("03");

		return retVal;
	}

	public Task<bool> WriteOutput(int addr, SlcOutputValues value)
	{
		return WriteOutput(addr, value, SlcRegisters.Output, Slc.All);
	}


	public Task<bool> WriteOutput(int addr, SlcOutputValues value, SlcRegisters loc)
	{
		return WriteOutput(addr, value, loc, Slc.All);
	}

	public async Task<bool> WriteOutput(int addr, SlcOutputValues value, SlcRegisters loc, Slc slc)
	{
		var data = new List<DebugWriteData>();

		// Only the first slot carries the value. The seven zeroed slots pad the list to the eight
		// that `Write` demands.
		data.Add(new DebugWriteData(SlcTimeouts.StandardRelayWriteTime, (byte) value));

		for (int y = 0; y < 7; y++)
		{
			data.Add(new DebugWriteData(0, 0));
		}

		bool retVal = await Write(addr, data, loc, slc);

		return retVal;
	}

	public Task<bool> HighLevelDebug(bool enable)
	{
		return HighLevelDebug(enable, Slc.All);
	}

	public async Task<bool> HighLevelDebug(bool enable, Slc slc)
	{
		if (slc == Slc.None) return false;

		// The flag is sent as "01" to enable or "00" to disable.
		_parser.SendCommand("04" + ((int) slc).ToString("X2") + (enable ? 1 : 0).ToString("X2"));

		bool retVal = await _parser.SimpleResponse("04");

		return retVal;
	}

	public Task<bool> LowLevelDebug(bool enable)
	{
		return LowLevelDebug(enable, Slc.All);
	}

	public async Task<bool> LowLevelDebug(bool enable, Slc slc)
	{
		if (slc == Slc.None) return false;

		_parser.SendCommand("05" + ((int) slc).ToString("X2") + (enable ? 1 : 0).ToString("X2"));
		bool retVal = await _parser.SimpleResponse("05");

		return retVal;
	}
}
