namespace Fenrevel.RennoVex.ClientProtocol;

/// <summary>
/// Optional interface clients can implement to provide injection of client-defined files on demand
/// </summary>
public interface ICustomFileProvider
{
    /// <summary>
    /// Provides the path to the blob file to find attributes for
    /// </summary>
    string BlobPath { get; }

    /// <summary>
    /// Provides the respective file attribute contents for the file. This content will replace the
    /// file content of the respective file attribute in the blob.
    /// </summary>
    /// <param name="path">Optional parameter to find multiple files in a blob</param>
    /// <returns>file contents of the respective file attribute in the blob</returns>
    IEnumerable<byte> GetFile(string path);
}
