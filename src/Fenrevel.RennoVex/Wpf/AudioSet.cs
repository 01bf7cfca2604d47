/*
 * Enumerates the embedded default audio resources for the current UI culture, yielding each entry
 * as an AudioSetAudio built from its key and its stream's bytes. The resource manager is released
 * after the last item has been yielded.
 */
using System.Collections;
using System.Globalization;
using System.IO;
using System.Resources;

namespace Fenrevel.RennoVex.Wpf;

public sealed class AudioSet : IEnumerable<IAudioSetAudio>
{
    public IEnumerator<IAudioSetAudio> GetEnumerator()
    {
        var manager = new ResourceManager(@"Fenrevel.RennoVex.Wpf.Resources.AudioSets.Default.Resources",
            typeof(AudioSet).Assembly);
        foreach (DictionaryEntry entry in manager.GetResourceSet(
                     CultureInfo.CurrentUICulture, true, true))
        {
            yield return new AudioSetAudio(entry.Key.ToString(), ((Stream)entry.Value!).ToByteArray());
        }

        manager.ReleaseAllResources();
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
}
