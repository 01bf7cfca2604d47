/*
 * Loads the configuration file into Data at construction without calling the update callback.
 * PollFile starts a five-second poll that rereads the file whenever its write time is later than
 * the one from the last successful read, then calls the callback; Dispose stops that poll.
 */
using System.Text;
using Fenrevel.Core.Files;
using Fenrevel.RennoVex.Files;

namespace Fenrevel.IntelliViewLink.ConfigurationXml;

public sealed class ConfigurationXml : IConfigurationXml
{
    private static readonly TimeSpan _reloadPeriod = TimeSpan.FromSeconds(5);
    private readonly Action? _onUpdate;
    private readonly IFileSystemFile _configXml;

    public ConfigurationXml() : this(null)
    {
    }

    public ConfigurationXml(Action? onUpdate)
    {
        _configXml = new FenrevelFileSystem().Data.IntelliView.Link.ConfigXml;
        _onUpdate = onUpdate;
        Read(false);
    }

    public DataHolder Data { get; private set; } = new();

    /// <summary>
    /// Starts at zero ticks, so any existing file counts as newer until a read succeeds.
    /// </summary>
    private DateTime _lastWriteTime = new(0);
    private IDisposable? _poll;

    public void Dispose()
    {
        _poll?.Dispose();
    }

    public void PollFile()
    {
        _poll = Core.App.Poll.Create(() =>
        {
            if (_configXml.LastWriteTime > _lastWriteTime)
            {
                Read();
            }
        }, (int)_reloadPeriod.TotalMilliseconds);
    }

    public void Write(DataHolder data)
    {
        // Data takes the new value only after the file is written; write errors reach the caller.
        File.WriteAllBytes(_configXml.FullPath, Encoding.UTF8.GetBytes(DataSerializer.SerializeXml<DataHolder>(data)));
        Data = data;
    }

    private void Read(bool toUpdate = true)
    {
        // Any failure, including an empty file, leaves Data and the recorded time unchanged, so
        // the next poll tries again.
        try
        {
            var bytes = _configXml.ToBytes();
            // A leading 0xEF byte is taken as a UTF-8 byte order mark, and its three bytes are
            // skipped.
            var readText = bytes[0] == 0xef
                ? Encoding.UTF8.GetString(bytes, 3, bytes.Length - 3)
                : Encoding.UTF8.GetString(bytes);
            if (readText is not null)
            {
                Data = DataSerializer.DeserializeXml<DataHolder>(readText);
                _lastWriteTime = _configXml.LastWriteTime;
                if (toUpdate)
                {
                    _onUpdate?.Invoke();
                }
            }
        }
        catch {}
    }
}
