/*
 * Decodes a byte array front to back with a single cursor. It returns single bytes, integers in
 * the platform's byte order through BitConverter, and strings stored as a one-byte length followed
 * by that many UTF-8 bytes. ReadToEnd takes whatever remains. Each read advances the cursor, so
 * values must be read in the same order they were written.
 */
using System.Text;

namespace Fenrevel.RennoVex.CloudConnector;

internal sealed class BufferReader
{
    private readonly byte[] _buffer;
    /// <summary>
    /// Index of the next unread byte; it only moves forward.
    /// </summary>
    private int _current;


    public BufferReader(byte[] buffer)
    {
        _buffer = buffer;
    }


    /// <summary>
    /// Never returns false: too few remaining bytes or an unsupported type raise ArgumentException
    /// instead. For example, for a 5-byte buffer at cursor 2, a uint read checks 2 &gt; 1 and
    /// throws.
    /// </summary>
    public bool Read<T>(out T value)
    {
        if (typeof(T) == typeof(byte))
        {
            if (_current > _buffer.Length - 1)
            {
                throw new ArgumentException("No data left");
            }

            value = (T)(object)_buffer[_current++];
            return true;
        }

        if (typeof(T) == typeof(ushort))
        {
            if (_current > _buffer.Length - 2)
            {
                throw new ArgumentException("No data left");
            }

            value = (T)(object)BitConverter.ToUInt16(_buffer, _current);
            _current += 2;
            return true;
        }

        if (typeof(T) == typeof(uint))
        {
            if (_current > _buffer.Length - 4)
            {
                throw new ArgumentException("No data left");
            }

            value = (T)(object)BitConverter.ToUInt32(_buffer, _current);
            _current += 4;
            return true;
        }

        if (typeof(T) == typeof(ulong))
        {
            if (_current > _buffer.Length - 8)
            {
                throw new ArgumentException("No data left");
            }

            value = (T)(object)BitConverter.ToUInt64(_buffer, _current);
            _current += 8;
            return true;
        }

        if (typeof(T) == typeof(string))
        {
            // The prefix byte is consumed even if the check below then fails, and it limits a
            // string to 255 bytes.
            Read(out byte length);

            if (_current > _buffer.Length - length)
            {
                throw new ArgumentException("No data left");
            }

            value = (T)(object)Encoding.UTF8.GetString(_buffer, _current, length);
            _current += length;
            return true;
        }

        throw new ArgumentException("Invalid type");
    }

    /// <summary>
    /// With nothing left, returns an empty array and leaves the cursor where it is.
    /// </summary>
    public bool ReadToEnd(out byte[] value)
    {
        int length = _buffer.Length - _current;
        value = new byte[length];

        if (length != 0)
        {
            Buffer.BlockCopy(_buffer, _current, value, 0, length);

            _current = _buffer.Length;
        }
        return true;
    }
}
