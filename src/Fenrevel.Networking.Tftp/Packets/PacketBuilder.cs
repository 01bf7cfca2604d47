/*
 * Builds an outgoing packet in a fixed 516-byte buffer, with Length as the write cursor, so no
 * packet can grow past the protocol maximum. Each write first checks that the whole value fits; if
 * not, nothing is written and false is returned. ToArray copies out only the bytes written. The
 * buffer is never reset, so one builder serves one packet.
 */
namespace Fenrevel.Networking.Tftp.Packets;

using System;

internal class PacketBuilder
{
    public PacketBuilder()
    {
    }

    private int Length { get; set; }

    private byte[] Data { get; } = new byte[Common.PacketMaxLength];

    public bool WriteUInt16(ushort value)
    {
        var canWrite = CanWrite(2);

        if (canWrite)
        {
            // Big-endian: 258 (0x0102) is written as 0x01 then 0x02.
            Data[Length++] = (byte)((value >> 8) & 0xFF);
            Data[Length++] = (byte)(value & 0xFF);
        }

        return canWrite;
    }

    public bool WriteString(string value)
    {
        // The size check counts one byte per char plus the zero terminator.
        var canWrite = CanWrite(value.Length + 1);

        if (canWrite)
        {
            foreach (var c in value)
            {
                // Only the low byte of each char is stored.
                Data[Length++] = (byte)c;
            }

            Data[Length++] = 0;
        }

        return canWrite;
    }

    public bool WriteData(byte[] value)
    {
        var canWrite = CanWrite(value.Length);

        if (canWrite)
        {
            Array.Copy(value, 0, Data, Length, value.Length);
            Length += value.Length;
        }

        return canWrite;
    }

    public byte[] ToArray()
    {
        var array = new byte[Length];
        Array.Copy(Data, array, Length);

        return array;
    }

    private bool CanWrite(int length)
    {
        var canWrite = (Length + length) <= Common.PacketMaxLength;

        return canWrite;
    }
}
