using System.Security.Cryptography;
using System.Text;

namespace Fenrevel.Licensing.Cryptography
{
    /// <summary>
    /// Encrypts secrets so that only this machine can read them back (smallest version for the files helper; the net helper owns this class).
    /// </summary>
    public static class LocalMachine
    {
        public static string Name() => Environment.MachineName;

        public static string Encrypt(string data, string salt)
        {
            if (data == null)
                return null;

            using var aes = Aes.Create();
            aes.Key = Key(salt);
            var cipher = aes.EncryptCbc(Encoding.UTF8.GetBytes(data), aes.IV);
            return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
        }

        public static string Decrypt(string data, string salt)
        {
            if (string.IsNullOrEmpty(data))
                return data;

            var bytes = Convert.FromBase64String(data);
            using var aes = Aes.Create();
            aes.Key = Key(salt);
            return Encoding.UTF8.GetString(aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16)));
        }

        private static byte[] Key(string salt) => SHA256.HashData(Encoding.UTF8.GetBytes(MachineId() + salt));

        private static string MachineId() =>
            File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim() : Environment.MachineName;
    }
}
