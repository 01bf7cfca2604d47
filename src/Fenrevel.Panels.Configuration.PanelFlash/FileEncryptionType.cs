/*
 * Encryption kind stored as a byte; its only member, Aes, has the value 0.
 */
using System;

namespace Fenrevel.Panels.Configuration.PanelFlash
{
    [Flags()]
    public enum FileEncryptionType : byte
    {
        Aes,
    }
}
