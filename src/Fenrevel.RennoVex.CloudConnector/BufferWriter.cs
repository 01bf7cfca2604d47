/*
 * Builds a byte array by appending values at a cursor, in the same layout BufferReader decodes:
 * integers through BitConverter, and strings as a one-byte length followed by their UTF-8 bytes.
 * When an append would overflow the array, it is grown to exactly the size needed.
 */
using System.Text;

namespace Fenrevel.RennoVex.CloudConnector;

internal sealed class BufferWriter
{
    private byte[] _buffer;
    private int _current;


    public BufferWriter(ref byte[] buffer)
    {
        _buffer = buffer;
    }


    public bool Write<T>(T value)
    {
        if (typeof(T) == typeof(byte))
        {
            Resize(1);
            _buffer[_current++] = (byte)(object)value;
            return true;
        }

        if (typeof(T) == typeof(ushort))
        {
            byte[] temp = BitConverter.GetBytes((ushort)(object)value);
            // A byte[] argument resolves to the private overload, not to Write<T>, which would
            // throw for that type.
            Write(temp);
            return true;
        }

        if (typeof(T) == typeof(uint))
        {
            byte[] temp = BitConverter.GetBytes((uint)(object)value);
            Write(temp);
            return true;
        }

        if (typeof(T) == typeof(ulong))
        {
            byte[] temp = BitConverter.GetBytes((ulong)(object)value);
            Write(temp);
            return true;
        }

        if (typeof(T) == typeof(string))
        {
            byte[] temp = Encoding.UTF8.GetBytes((string)(object)value!);
            // The length is stored in one byte, so longer strings cannot be written.
            if (temp.Length > byte.MaxValue)
            {
                throw new ArgumentException("String is too long");
            }

            byte length = (byte)temp.Length;

            // Reserves room for the prefix and body at once, so the two writes below need no
            // further growth.
            Resize(length + 1);

            Write(length);

            Write(temp);
            return true;
        }

        throw new ArgumentException("Invalid type");
    }


    /// <summary>
    /// Returns the whole internal array, including any bytes past the cursor that came with the
    /// initial buffer.
    /// </summary>
    public byte[] ToArray() => _buffer;


    public void WriteToEnd(byte[] value)
    {
        Write(value);
    }


    private void Write(byte[] value)
    {
        Resize(value.Length);
        Buffer.BlockCopy(value, 0, _buffer, _current, value.Length);
        _current += value.Length;
    }


    private void Resize(int additional)
    {
        // Example: length 4, cursor 3 and 2 more bytes gives -1, so the array becomes 5 bytes.
        if (_buffer.Length - _current - additional < 0)
        {
            Array.Resize(ref _buffer, _current + additional);
        }
    }
}
