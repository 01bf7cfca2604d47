/*
 * Wraps one audio resource's bytes and derives a file name and a display name from its resource
 * name; for example, Front_Door becomes front-door.wav and Front Door. Save writes the bytes only
 * to a free path, or to any path when overwrite is set.
 */
using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Wpf;

public sealed class AudioSetAudio : IAudioSetAudio
{
    private readonly byte[] _audioFileBytes;

    public AudioSetAudio(string resourceName, byte[] audioFile)
    {
        _audioFileBytes = audioFile ?? Array.Empty<byte>();
        DefaultFileName = resourceName.Replace("_", "-").ToLowerInvariant() + ".wav";
        RecordingName = resourceName.Replace("_", " ");
    }

    public string DefaultFileName { get; }
    public string RecordingName { get; }

    public bool Save(IFilePath filePath, bool overwrite)
    {
        // Empty audio is never written, and Save reports false.
        if (_audioFileBytes.Length == 0)
        {
            return false;
        }

        if (!filePath.Exists | overwrite)
        {
            filePath.AsFile().Delete();
            FileSystemFile.FromBytes(filePath.FullPath, _audioFileBytes);
            return true;
        }

        return false;
    }
}
