using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace Fenrevel.Panels.Common
{
    /// <summary>
    /// Provides the ability to encrypt / decrypt serial data
    /// </summary>
    public sealed class EncryptionEngine : IDisposable
    {
        /// <summary>
        /// Size of the encryption key (bytes)
        /// </summary>
        public static readonly int EncryptionKeySize = 32;

        /// <summary>
        /// Size of the encryption block (bytes)
        /// </summary>
        public static readonly int EncryptionBlockSize = 16;

        private const int Pbkdf2Iterations = 1000;

        private readonly Aes _aesProvider = Aes.Create();

        /// <summary>
        /// Creates a new encryption engine.
        /// </summary>
        /// <param name="user">Username to use for key.</param>
        /// <param name="password">Password to use for key.</param>
        public EncryptionEngine(string user, string password)
        {
            string key = user + "_" + password;
            var salt = Encoding.ASCII.GetBytes(key);
            using (var derivation = new Rfc2898DeriveBytes(key, salt, Pbkdf2Iterations, HashAlgorithmName.SHA256))
            {
                var pbkdf2 = derivation.GetBytes(EncryptionKeySize);
                IncomingKey = pbkdf2;
                OutgoingKey = pbkdf2;
            }
        }

        public byte[] IncomingKey { get; set; }

        public byte[] OutgoingKey { get; set; }

        public void Dispose()
        {
            _aesProvider.Dispose();
        }

        /// <summary>
        /// Encrypts plain text to base64, with data ready for remote to receive.
        /// </summary>
        public XmlDocument? Encrypt(string inputXml)
        {
            // Encrypt - Convert plain text string to ASCII encoded byte stream
            var input = Encoding.ASCII.GetBytes(inputXml);

            // make a byte aligned array with enough room to add the IV to the front of it
            int outputSizeBytes = input.Length;
            outputSizeBytes += EncryptionBlockSize - (outputSizeBytes % EncryptionBlockSize); // aligns us for at least one extra block with padding
            outputSizeBytes += EncryptionBlockSize; // for the IV
            var output = new byte[outputSizeBytes];

            // generating a random IV for this session - will be transferred in plain text at the beginning of the frame
            var iv = RandomNumberGenerator.GetBytes(EncryptionBlockSize);

            /*
             * Set the key, IV, block modes and paddings accordingly for encrypting.  
             * The Key and IV are shared between the sender and receiver.  
             * The block modes and paddings must remain the same between the sender and receiver.  
             * These properties are exchanged in plain text.
             */

            ICryptoTransform encrypter;
            lock (_aesProvider)
            {
                _aesProvider.Key = OutgoingKey;
                _aesProvider.IV = iv;
                _aesProvider.Mode = CipherMode.CBC;
                _aesProvider.Padding = PaddingMode.PKCS7;

                encrypter = _aesProvider.CreateEncryptor(_aesProvider.Key, _aesProvider.IV);
            }

            using (encrypter)
            using (var encryptedBytes = new MemoryStream())
            {
                try
                {
                    // write the input bytes through the crypto stream into the memory stream
                    using (var encryptionStream = new CryptoStream(encryptedBytes, encrypter, CryptoStreamMode.Write))
                    {
                        encryptionStream.Write(input, 0, input.Length);
                    }

                    var encrypted = encryptedBytes.ToArray();

                    Buffer.BlockCopy(iv, 0, output, 0, EncryptionBlockSize); // Stick the IV on the front of the output
                    Buffer.BlockCopy(encrypted, 0, output, EncryptionBlockSize, encrypted.Length); // Copy the encrypted message into the output

                    var outputStream = Convert.ToBase64String(output); // converts the encrypted value to a printable string

                    // elements used to emulate a remote update xml tree
                    string outputString = "<encrypted><panel></panel><data>" + outputStream + "</data></encrypted>";
                    var outputDoc = new XmlDocument();
                    outputDoc.LoadXml(outputString);
                    return outputDoc;
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Decrypts from base64 into on XML element.
        /// </summary>
        public XmlElement? Decrypt(string inputBase64)
        {
            // validate that we have enough bytes to pull out the IV and at least one more
            byte[] inputBytes = Convert.FromBase64String(inputBase64);
            if (inputBytes.Length <= EncryptionBlockSize || inputBytes.Length % EncryptionBlockSize != 0)
            {
                return null;
            }

            // get the IV
            var iv = new byte[EncryptionBlockSize];
            Buffer.BlockCopy(inputBytes, 0, iv, 0, EncryptionBlockSize);

            // set up our encryption provider
            lock (_aesProvider)
            {
                _aesProvider.Key = IncomingKey;
                _aesProvider.IV = iv;
                _aesProvider.Mode = CipherMode.CBC;
                _aesProvider.Padding = PaddingMode.PKCS7;

                using (var decrypter = _aesProvider.CreateDecryptor(_aesProvider.Key, _aesProvider.IV))
                using (var decryptedBytes = new MemoryStream(inputBytes, EncryptionBlockSize, inputBytes.Length - EncryptionBlockSize))
                using (var decryptionStream = new CryptoStream(decryptedBytes, decrypter, CryptoStreamMode.Read))
                {
                    // Finish by outputting the decrypted string.
                    try
                    {
                        int bytesOutCount = 0;
                        int bytesRead = 1;

                        // keep reading from the stream dumping it into the byte array until we fall out of data
                        while (bytesRead > 0)
                        {
                            bytesRead = decryptionStream.Read(inputBytes, bytesOutCount, inputBytes.Length - bytesOutCount);
                            bytesOutCount += bytesRead;
                        }

                        // convert the data bytes to an XML string
                        string outputString = Encoding.ASCII.GetString(inputBytes, 0, bytesOutCount);

                        // elements used to emulate a TCP Remote Update Block
                        var outputDoc = new XmlDocument();
                        outputDoc.LoadXml(outputString);
                        var outputElement = (XmlElement)outputDoc.ChildNodes[0]; // should always be guaranteed to have a root node

                        return outputElement;
                    }
                    catch
                    {
                        return null;
                    }
                }
            }
        }
    }
}
