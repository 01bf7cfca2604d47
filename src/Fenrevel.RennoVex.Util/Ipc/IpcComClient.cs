using System.IO.Pipes;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Util;

/// <summary>
/// App side of the local channel of a product type: connects to the service whenever it runs
/// (and again after it restarts), raises <see cref="Message"/> for each message the service
/// writes. A write while no service is there is dropped, as the app polls again.
/// </summary>
public sealed class IpcComClient : IDisposable
{
    private const int RetryDelay = 500;

    private readonly string _name;
    private readonly CancellationTokenSource _cancel = new();
    private IpcComStream _stream;

    public IpcComClient(ProductTypeId type)
    {
        _name = IpcComStream.PipeName(type);
        Task.Run(RunAsync);
    }

    public event Action<string> Message;

    public void Write(string message)
    {
        try
        {
            _stream?.Write(message);
        }
        catch (Exception e) when (e is IOException or ObjectDisposedException or InvalidOperationException)
        {
        }
    }

    public void Dispose()
    {
        _cancel.Cancel();
        _stream?.Dispose();
    }

    private async Task RunAsync()
    {
        while (!_cancel.IsCancellationRequested)
        {
            var pipe = new NamedPipeClientStream(".", _name, PipeDirection.InOut, PipeOptions.Asynchronous);
            try
            {
                await pipe.ConnectAsync(_cancel.Token);
                var stream = new IpcComStream(pipe);
                _stream = stream;
                await stream.ReadAsync(m => Message?.Invoke(m), _cancel.Token);
            }
            catch (Exception e) when (e is IOException or OperationCanceledException or ObjectDisposedException or TimeoutException)
            {
            }
            catch (Exception e)
            {
                Fenrevel.Core.App.TaskExceptionLogger.Log(e);
            }

            _stream = null;
            pipe.Dispose();
            try
            {
                await Task.Delay(RetryDelay, _cancel.Token);
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
