/*
 * Stores ClientSettings as JSON with DatabasePassword encrypted through Cryptography.LocalMachine
 * and the fixed Salt, so the password is plain in memory and encrypted only on disk. Read and
 * Write must use the same Salt for a saved file to read back.
 */
namespace Fenrevel.RennoVex.Files
{
    using Fenrevel.Core.Files;
    using Fenrevel.Licensing;
    using System.Diagnostics.CodeAnalysis;

    public sealed class ClientSettingsFile : JsonFile<ClientSettings>
    {
        private const string Salt = "SALT_PLACEHOLDER";
        internal ClientSettingsFile(string path) : base(path) { }

        public override ClientSettings? Read()
        {
            var settings = base.Read();

            if (settings != null)
                settings.DatabasePassword = Cryptography.LocalMachine.Decrypt(settings.DatabasePassword, Salt);

            return settings;
        }
        public override void Write([NotNull]ClientSettings data)
        {
            var password = data.DatabasePassword;
            data.DatabasePassword = Cryptography.LocalMachine.Encrypt(password, Salt);

            try
            {
                base.Write(data);
            }
            finally
            {
                // Puts the plain password back in finally, so the caller's object is unchanged
                // even if the base write throws.
                data.DatabasePassword = password;
            }
        }
    }
}
