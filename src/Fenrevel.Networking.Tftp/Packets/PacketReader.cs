/*
 * Reads fields in order from the first length bytes of a received buffer, with _index as the read
 * cursor. Any read that would pass length yields a default value instead of throwing and moves the
 * cursor to the end, so every later read also returns a default.
 */
namespace Fenrevel.Networking.Tftp.Packets;

using System;
using System.Text;

internal class PacketReader
{
    private readonly byte[] _data;
    private readonly int _length;
    private int _index;

    public PacketReader(byte[] data, int length)
    {
        _data = data;
        _length = length;
    }

    public ushort ReadUInt16()
    {
        ushort value = 0;

        if (HasData(2))
        {
            value = (ushort)((_data[_index] << 8) | _data[_index + 1]);
            _index += 2;
        }

        return value;
    }

    public string ReadString()
    {
        var sb = new StringBuilder();

        // A missing terminator ends the string at the end of the data, because ReadChar then
        // returns '\0'.
        for (var c = ReadChar(); c != '\0'; c = ReadChar())
        {
            sb.Append(c);
        }

        return sb.ToString();
    }

    /// <summary>
    /// Takes every byte from the cursor to length without moving the cursor; returns an empty array
    /// when the cursor is already at the end.
    /// </summary>
    public byte[] ReadData()
    {
        var length = _length - _index;

        var value = new byte[length];
        Array.Copy(_data, _index, value, 0, length);

        return value;
    }

    private char ReadChar()
    {
        var value = '\0';

        if (HasData(1))
        {
            value = (char)_data[_index];
            _index++;
        }

        return value;
    }

    /// <summary>
    /// Moving _index to _length on a short read means a truncated field is never partly consumed.
    /// </summary>
    private bool HasData(int size)
    {
        var hasData = (_index + size) <= _length;

        if (!hasData)
        {
            _index = _length;
        }

        return hasData;
    }
}
