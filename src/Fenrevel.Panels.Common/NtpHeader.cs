using System;
using System.Net;

namespace Fenrevel.Panels.Common;

/// <summary>
/// Reads an NTP version 3 client request and builds the server reply. Timestamps are held as
/// seconds since 1900 multiplied by 2^32.
/// </summary>
public class NtpHeader
{
    private const int V3PacketSize = 48;
    public const uint ModeMask = 0x07;
    public const uint ModeClient = 3;
    public const uint ModeServer = 4;
    public const uint VersionMask = 0x38;
    public const uint Version3 = (3 << 3);
    public const uint LeapMask = 0xC0;
    public const uint LeapUnknown = 0xC0;
    public const int ServerStratum = 15;
    public const int PollInterval = 6;
    public const int Precision = -4;
    public const string Reference = "SRVR";
    private static readonly DateTime NtpEpoch = new(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public byte Flags { get; set; }
    public byte PeerStratum { get; set; }
    public byte PeerPollingInterval { get; set; }
    public byte PeerClockPrecision { get; set; }
    public uint RootDelay;
    public uint RootDispersion;
    public uint ReferenceId;
    public ulong ReferenceTimeStamp;
    public ulong OriginTimeStamp;
    public ulong ReceiveTimeStamp;
    public ulong TransmitTimeStamp;
    public ulong timeReceived;

    public NtpHeader()
    {
        timeReceived = CurrentTime();
    }
    public bool Parse(byte[] data)
    {
        var dataLength = data.Length;
        // A packet is accepted at 48 bytes, or at 68 bytes when it carries 20 extra bytes after
        // the header. The extra bytes are ignored.
        if (dataLength != V3PacketSize && dataLength != V3PacketSize + 20)
        {
            return false;
        }

        Flags = data[0];
        PeerStratum = data[1];
        PeerPollingInterval = data[2];
        PeerClockPrecision = data[3];

        RootDelay = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToUInt32(data, 4)) / uint.MaxValue;
        RootDispersion = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToUInt32(data, 8)) / uint.MaxValue;
        ReferenceId = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(data, 12)) / uint.MaxValue;
        ReferenceTimeStamp = (ulong)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(data, 16));
        OriginTimeStamp = (ulong)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(data, 24));
        ReceiveTimeStamp = (ulong)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(data, 32));
        TransmitTimeStamp = (ulong)IPAddress.NetworkToHostOrder(BitConverter.ToInt64(data, 40));
        // Only client-mode, version-3 requests pass. Any other packet returns false after its
        // fields have already been overwritten.
        if (!Check())
        {
            return false;
        }

        //We really only need these two timestamps for our needs here.
        OriginTimeStamp = TransmitTimeStamp;
        // The client's transmit time becomes the reply's origin time, as the NTP exchange
        // requires. It is cleared here and set again in Generate.
        TransmitTimeStamp = 0;
        return true;
    }

    public byte[] Generate(ulong referenceTime)
    {
        // The request's version bits are kept, and the mode is forced to server with the leap
        // indicator set to unknown.
        Flags &= (byte)VersionMask;
        Flags |= (byte)(ModeServer | LeapUnknown);

        PeerStratum = ServerStratum;
        PeerPollingInterval = PollInterval;
        // 0xFC read as a signed byte is -4.
        PeerClockPrecision = 0xFC; //value to result in -4.

        // Packs the four ASCII characters into a big-endian word, first character in the high
        // byte.
        ReferenceId = ((uint)Reference[0] << 3 * 8)
                      + ((uint)Reference[1] << 2 * 8)
                      + ((uint)Reference[2] << 1 * 8)
                      + ((uint)Reference[3] << 0 * 8);
        ReferenceTimeStamp = referenceTime;
        // The receive time was taken when this object was built, so the header should be created
        // as soon as the request arrives.
        ReceiveTimeStamp = timeReceived;
        TransmitTimeStamp = CurrentTime();

        var data = new byte[V3PacketSize];
        data[0] = Flags;
        data[1] = PeerStratum;
        data[2] = PeerPollingInterval;
        data[3] = PeerClockPrecision;
        Write32(data, 4, RootDelay);
        Write32(data, 8, RootDispersion);
        Write32(data, 12, ReferenceId);
        Write64(data, 16, ReferenceTimeStamp);
        Write64(data, 24, OriginTimeStamp);
        Write64(data, 32, ReceiveTimeStamp);
        Write64(data, 40, TransmitTimeStamp);
        return data;
    }

    /// <summary>
    /// Example: 2 seconds after the epoch gives 2 × 4294967296 = 8589934592.
    /// </summary>
    public ulong CurrentTime()
    {
        return (ulong)((DateTime.UtcNow - NtpEpoch).TotalSeconds * 4294967296.0);
    }
     private static void Write32(byte[] data, int index, uint val)
        {
            Buffer.BlockCopy(BitConverter.GetBytes((uint)((long)IPAddress.HostToNetworkOrder(val) / uint.MaxValue)), 0, data,
                             index, sizeof(uint));
        }
     
        private static void Write64(byte[] data, int index, ulong val)
        {
            Buffer.BlockCopy(BitConverter.GetBytes((ulong)IPAddress.HostToNetworkOrder((long)val)), 0, data, index, sizeof(ulong));
        }
     
        private bool Check()
        {
            //Code must be 3 and version must be 3
            return ((Flags & ModeMask) == ModeClient)
                   && ((Flags & VersionMask) == Version3);
        }
}
