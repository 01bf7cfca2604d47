/*
 * Forwards encryption and decryption to LocalMachine, passing string.Empty as the second argument
 * to both calls.
 */
using Fenrevel.Licensing.Cryptography;

namespace Fenrevel.RennoVex.Core;

public static class LocalEncryption
{
    public static string Encrypt(string data) => LocalMachine.Encrypt(data, string.Empty);

    public static string Decrypt(string data) => LocalMachine.Decrypt(data, string.Empty);
}
