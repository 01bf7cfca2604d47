/*
 * Copies a stream's remaining contents into a new byte array; a null stream yields an empty array.
 */
using System.IO;

namespace Fenrevel.RennoVex.Wpf;

public static class StreamConversion
{
    public static byte[] ToByteArray(this Stream? stream)
    {
        if (stream is null)
        {
            return Array.Empty<byte>();
        }

        using MemoryStream ms = new();
        stream.CopyTo(ms);
        return ms.ToArray();
    }
}
