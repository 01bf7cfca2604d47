/*
 * Serialises panels into the chunked layout the reader parses. Each panel becomes a four-byte
 * length plus a body, followed by a second chunk built from its Blob if it has one. With a
 * password, panel bodies and unencrypted blobs are wrapped in EncryptedData. Panels still holding
 * an EncryptedData record from a locked read are re-emitted unchanged. Panels go out in list
 * order, so each blob follows the panel the reader will attach it to.
 */
#region using

using System;
using System.IO;
using System.Text;
using Fenrevel.Panels.Configuration.PanelFlash;

#endregion

namespace Fenrevel.Panels.Configuration;

public sealed class PanelConfigurationFileWriter : IPanelConfigurationFileWriter
{
    #region PanelConfigurationFileWriter Members

    public void WriteToStream(Stream stream, PanelConfigurationFile panelConfigurationFile)
    {
        WriteToStream(stream, panelConfigurationFile, null);
    }

    public void WriteToStream(Stream stream, PanelConfigurationFile panelConfigurationFile, string password)
    {
        Write(stream, panelConfigurationFile, password);
    }

    public void WriteToFileSystemFile(string filePath, PanelConfigurationFile panelConfigurationFile)
    {
        WriteToFileSystemFile(filePath, panelConfigurationFile, null);
    }

    public void WriteToFileSystemFile(string filePath, PanelConfigurationFile panelConfigurationFile, string password)
    {
        // FileMode.Create truncates an existing file.
        using var fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
        Write(fileStream, panelConfigurationFile, password);
    }

    #endregion

    #region internal methods

    private static void Write(Stream stream, PanelConfigurationFile panelConfigurationFile, string password)
    {
        using var writer = new BinaryWriter(stream, Encoding.UTF8, true);
        foreach (var panel in panelConfigurationFile)
        {
            using (var memoryStream = new MemoryStream())
            {
                var encryptedData = panel.GetStruct<EncryptedData>();
                if (encryptedData is not null)
                {
                    // A panel read without its password carries only this record, so it is written
                    // back as read and the password argument is not applied.
                    memoryStream.WriteStruct(encryptedData);
                }
                else if (password is not null)
                {
                    // The blob is detached while Data is assigned and restored afterwards, so the
                    // panel keeps it for the separate blob chunk written below.
                    var backupBlob = panel.Blob;
                    panel.Blob = null;
                    var encryptedHeader = new EncryptedData { Password = password, Data = new PanelConfigurationFile { panel } };
                    panel.Blob = backupBlob;
                    memoryStream.WriteStruct(encryptedHeader);
                }
                else
                {
                    memoryStream.WriteStructures(panel);
                }

                // The length prefix goes out through the writer before the body is copied from the
                // rewound memory stream.
                writer.Write((uint)memoryStream.Length);
                memoryStream.Seek(0, SeekOrigin.Begin);
                memoryStream.CopyTo(stream);
            }

            // if there is an associated Blob with data stored as-is, write it after the panel data
            if (panel.Blob is not null)
            {
                using var memoryStream = new MemoryStream();
                var buffer = new byte[panel.Blob.Length];
                // The blob begins with its own four-byte length, as the reader stores it, and the
                // bytes after that are copied so its header can be peeked. The buffer keeps the
                // blob's full size, so its last four bytes stay zero.
                Buffer.BlockCopy(panel.Blob, 4, buffer, 0, panel.Blob.Length - 4);

                bool isEncrypted;
                using (var memoryStreamForReading = new MemoryStream(buffer))
                {
                    isEncrypted = memoryStreamForReading.ReadStruct<FlashHeader>().DataType == FlashDataType.Encrypted;
                }

                // Encrypted blobs, and any blob written without a password, already carry their
                // length prefix and go out verbatim.
                if (isEncrypted)
                {
                    memoryStream.Write(panel.Blob, 0, panel.Blob.Length);
                }
                else if (password is not null)
                {
                    // The whole blob, prefix included, becomes RawData, which the reader restores
                    // as the panel's Blob. A fresh length prefix is written because the wrapped
                    // form has none.
                    var encryptedBlob = new EncryptedData
                    {
                        Password = password,
                        RawData = panel.Blob
                    };

                    memoryStream.WriteStruct(encryptedBlob);
                    writer.Write((uint)memoryStream.Length);
                }
                else
                {
                    memoryStream.Write(panel.Blob, 0, panel.Blob.Length);
                }

                memoryStream.Seek(0, SeekOrigin.Begin);
                memoryStream.CopyTo(stream);
            }
        }
    }

    #endregion
}
