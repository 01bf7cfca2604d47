using System.Security.Cryptography;
using System.Text;

namespace Fenrevel.RennoVex.Util
{
    /// <summary>
    /// Wraps saved data with a hash of it, so a reader can tell a damaged or edited file: the
    /// result is the SHA-256 of the data followed by the data.
    /// </summary>
    public static class DataHash
    {
        private const int HashLength = 32;

        public static byte[] Hash(byte[] data)
        {
            var hash = SHA256.HashData(data);
            var result = new byte[HashLength + data.Length];
            hash.CopyTo(result, 0);
            data.CopyTo(result, HashLength);
            return result;
        }

        /// <summary>
        /// The data, or null when the hash does not match.
        /// </summary>
        public static byte[] Unhash(byte[] data)
        {
            if (data == null || data.Length < HashLength)
            {
                return null;
            }

            var content = data.AsSpan(HashLength).ToArray();
            return SHA256.HashData(content).AsSpan().SequenceEqual(data.AsSpan(0, HashLength)) ? content : null;
        }

        public static byte[] HashString(string data) => Hash(Encoding.UTF8.GetBytes(data));

        public static string UnhashString(byte[] data)
        {
            var content = Unhash(data);
            return content == null ? null : Encoding.UTF8.GetString(content);
        }
    }
}
