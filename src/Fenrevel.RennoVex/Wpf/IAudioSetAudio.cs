/*
 * Describes a recording that has a name and a default file name and can be saved to a path,
 * optionally overwriting.
 */
using Fenrevel.Core.Files;

namespace Fenrevel.RennoVex.Wpf
{
    public interface IAudioSetAudio
    {
        string DefaultFileName { get; }

        string RecordingName { get; }

        bool Save(IFilePath filePath, bool overwrite);
    }
}
