/*
 * Parses a configuration file into panels. The file is a series of chunks, each a four-byte
 * little-endian length followed by that many bytes. Each chunk is copied into its own buffer and
 * its header is peeked. The chunk is then decrypted, deserialised into a new panel, or kept as raw
 * bytes on the latest panel's Blob. currentPanel links the chunks: a chunk that yields no model
 * information attaches to it, and is dropped when no panel has been read yet.
 */
#region using

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Fenrevel.Panels.Configuration.PanelFlash;

#endregion

namespace Fenrevel.Panels.Configuration;

public sealed class PanelConfigurationFileReader : IPanelConfigurationFileReader
{
    #region PanelConfigurationFileReader Members

    public PanelConfigurationFile ReadFromStream(Stream stream)
    {
        return ReadFromStream(stream, null);
    }

    public PanelConfigurationFile ReadFromStream(Stream stream, string password)
    {
        return Read(stream, password);
    }

    public PanelConfigurationFile ReadFromFileSystemFile(string filePath)
    {
        return ReadFromFileSystemFile(filePath, null);
    }

    public PanelConfigurationFile ReadFromFileSystemFile(string filePath, string password)
    {
        // The whole file is loaded into memory, so Read works against a fixed Length.
        using var memoryStream = new MemoryStream(File.ReadAllBytes(filePath));
        return Read(memoryStream, password);
    }

    #endregion

    #region internal methods

    private static PanelConfigurationFile Read(Stream stream, string password)
    {
        var panels = new List<PanelConfiguration>();
        using var reader = new BinaryReader(stream, Encoding.UTF8, true);

        PanelConfiguration currentPanel = null;

        // A trailing remainder of four bytes or fewer is ignored.
        while (stream.Length - stream.Position > 4)
        {
            var length = reader.ReadUInt32();
            // The bound is checked against the whole stream, not against what remains. A larger
            // length consumes only its four bytes, and the next four bytes are read as a new
            // length.
            if (length <= stream.Length - 4)
            {
                var buffer = new byte[length];
                stream.Read(buffer, 0, buffer.Length);
                using var memoryStream = new MemoryStream(buffer);
                var start = memoryStream.Position;
                var header = memoryStream.ReadStruct<FlashHeader>();
                // Rewinds so that the chosen record type is parsed from the chunk's first byte,
                // header included.
                memoryStream.Seek(start, SeekOrigin.Begin);
                if (header.DataType == FlashDataType.Encrypted)
                {
                    var encryptedData = memoryStream.ReadStruct<EncryptedData>();
                    var hasNoModelInfo = string.IsNullOrEmpty(encryptedData.MetaData.Model);
                    PanelConfigurationFile unlockedFile = null;
                    // A failed decryption throws inside this block. The exception is swallowed and
                    // unlockedFile stays null.
                    if (password is not null)
                    {
                        try
                        {
                            encryptedData.Password = password;
                            unlockedFile = encryptedData.Data;
                        }
                        catch
                        {
                            // incorrect password: ignore exception and continue processing
                        }
                    }

                    // data can't be decrypted, but the model info is stored in the meta data
                    if (unlockedFile is null && !hasNoModelInfo)
                    {
                        // This panel holds only the EncryptedData record, which the writer later
                        // writes back unchanged.
                        panels.Add(currentPanel = new PanelConfiguration(new List<IFlashRecord> { encryptedData }));
                        continue;
                    }

                    // data can be decrypted: add it to the regular panel list as an unlocked file
                    if (!hasNoModelInfo && unlockedFile.Count != 0)
                    {
                        // Only the first panel of the decrypted file is kept.
                        panels.Add(currentPanel = unlockedFile[0]);
                        continue;
                    }

                    // data can be read, but no model information is available
                    // therefore, append the encrypted data as-is as a part of the preceding file
                    if (currentPanel is null)
                    {
                        continue;
                    }

                    if (password is not null && unlockedFile is not null)
                    {
                        // The decrypted RawData, which the writer stored including its own length
                        // prefix, becomes the blob again.
                        currentPanel.Blob = encryptedData.RawData;
                        continue;
                    }

                    // Rebuilds the chunk as it sat in the file, length bytes then body, so a
                    // 100-byte chunk gives a 104-byte blob. Each assignment replaces any earlier
                    // blob on that panel.
                    var blob = new byte[length + 4];
                    Buffer.BlockCopy(BitConverter.GetBytes(length), 0, blob, 0, 4);
                    Buffer.BlockCopy(buffer, 0, blob, 4, buffer.Length);
                    currentPanel.Blob = blob;
                }
                else
                {
                    var structures = memoryStream.ReadStructures().ToList();

                    // valid data that can be de-serialized
                    if (structures.Count != 0)
                    {
                        panels.Add(currentPanel = new PanelConfiguration(structures));
                        continue;
                    }

                    // invalid or unknown data: append as-is as a part of the preceding file
                    if (currentPanel is not null)
                    {
                        var blob = new byte[length + 4];
                        Buffer.BlockCopy(BitConverter.GetBytes(length), 0, blob, 0, 4);
                        Buffer.BlockCopy(buffer, 0, blob, 4, buffer.Length);
                        currentPanel.Blob = blob;
                    }
                }
            }
        }

        return new PanelConfigurationFile(panels);
    }

    #endregion
}
