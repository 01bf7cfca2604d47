// Callers write both `Cryptography.LocalMachine` (under `using Fenrevel.Licensing;`) and
// `LocalMachine` (under `using Fenrevel.Licensing.Cryptography;`).
global using Cryptography = Fenrevel.Licensing.Cryptography;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace Fenrevel.Licensing.Cryptography
{
    /// <summary>
    /// Encryption bound to this machine: only the machine that encrypted a value can decrypt it.
    /// The text form is Base64 of IV and AES ciphertext; a string is encrypted as its UTF-8 bytes,
    /// so the string and byte[] overloads read each other's output. Entropy given as a string is
    /// its UTF-8 bytes.
    /// </summary>
    public static class LocalMachine
    {
        public static string Encrypt(string data, string entropy)
        {
            return Encrypt(Encoding.UTF8.GetBytes(data ?? string.Empty), Encoding.UTF8.GetBytes(entropy ?? string.Empty));
        }

        public static string Encrypt(byte[] data, byte[] entropy)
        {
            using var aes = Aes.Create();
            aes.Key = Key(entropy);
            aes.GenerateIV();
            var cipher = aes.EncryptCbc(data, aes.IV);
            return Convert.ToBase64String(aes.IV.Concat(cipher).ToArray());
        }

        public static bool Decrypt(string data, byte[] entropy, out byte[] result)
        {
            result = null;
            try
            {
                var bytes = Convert.FromBase64String(data);
                using var aes = Aes.Create();
                aes.Key = Key(entropy);
                result = aes.DecryptCbc(bytes.AsSpan(16), bytes.AsSpan(0, 16));
                return true;
            }
            catch (Exception e) when (e is FormatException or CryptographicException or ArgumentException)
            {
                return false;
            }
        }

        public static bool Decrypt(string data, string entropy, out string result)
        {
            var success = Decrypt(data, Encoding.UTF8.GetBytes(entropy ?? string.Empty), out byte[] bytes);
            result = success ? Encoding.UTF8.GetString(bytes) : null;
            return success;
        }

        /// <summary>
        /// The decrypted text, or null when it cannot be decrypted here.
        /// </summary>
        public static string Decrypt(string data, string entropy)
        {
            return Decrypt(data, entropy, out string result) ? result : null;
        }

        public static string Name() => Environment.MachineName;

        /// <summary>
        /// The hardware address of the first network interface that has one.
        /// </summary>
        public static string MacId()
        {
            var address = NetworkInterface.GetAllNetworkInterfaces()
                .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(n => n.GetPhysicalAddress().GetAddressBytes())
                .FirstOrDefault(a => a.Length > 0 && a.Any(b => b != 0));
            return address == null ? Name() : Convert.ToHexString(address);
        }

        private static byte[] Key(byte[] entropy)
        {
            return SHA256.HashData(Encoding.UTF8.GetBytes(MachineSecret()).Concat(entropy ?? []).ToArray());
        }

        private static string MachineSecret()
        {
            foreach (var file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
            {
                if (File.Exists(file))
                {
                    return File.ReadAllText(file).Trim();
                }
            }

            return Environment.MachineName + Environment.ProcessorCount;
        }
    }
}
