using System.IO.Pipes;
using System.Text;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Util;

/// <summary>
/// One end of the local channel between a link service and its configuration app: a named pipe
/// (a Unix domain socket on Linux) carrying whole messages, each a 4-byte length and UTF-8 text.
/// </summary>
internal sealed class IpcComStream : IDisposable
{
    private readonly PipeStream _pipe;

    public IpcComStream(PipeStream pipe)
    {
        _pipe = pipe;
    }

    /// <summary>
    /// The channel of a product type, so the service and the app of one product find each other;
    /// named after their data root too, so installations with other roots (FenrevelAlternateFolder)
    /// on one machine keep apart.
    /// </summary>
    public static string PipeName(ProductTypeId type) =>
        string.Format(System.Globalization.CultureInfo.InvariantCulture, "Fenrevel.Ipc.{0}.{1:X8}", type, ProductTypes.RootDataPath.GetDeterministicHashCode());

    public void Write(string message)
    {
        var text = Encoding.UTF8.GetBytes(message);
        var frame = new byte[4 + text.Length];
        BitConverter.TryWriteBytes(frame, text.Length);
        text.CopyTo(frame, 4);
        lock (_pipe)
        {
            _pipe.Write(frame, 0, frame.Length);
            _pipe.Flush();
        }
    }

    /// <summary>
    /// Reads messages until the other end closes, handing each to <paramref name="message"/>; a handler's
    /// fault is logged and the channel stays up for the next message.
    /// </summary>
    public async Task ReadAsync(Action<string> message, CancellationToken cancel)
    {
        var length = new byte[4];
        while (await ReadExactlyAsync(length, cancel))
        {
            var text = new byte[BitConverter.ToInt32(length, 0)];
            if (!await ReadExactlyAsync(text, cancel))
            {
                break;
            }

            try
            {
                message(Encoding.UTF8.GetString(text));
            }
            catch (Exception e)
            {
                Fenrevel.Core.App.TaskExceptionLogger.Log(e);
            }
        }
    }

    public void Dispose()
    {
        _pipe.Dispose();
    }

    private async Task<bool> ReadExactlyAsync(byte[] buffer, CancellationToken cancel)
    {
        try
        {
            await _pipe.ReadExactlyAsync(buffer, cancel);
            return true;
        }
        catch (EndOfStreamException)
        {
            return false;
        }
    }
}
