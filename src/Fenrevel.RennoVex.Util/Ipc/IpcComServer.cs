using System.IO.Pipes;
using Fenrevel.RennoVex.StaticTypes;

namespace Fenrevel.RennoVex.Util;

/// <summary>
/// Service side of the local channel of a product type: takes any number of app connections,
/// raises <see cref="Message"/> for each message one of them writes, and writes to all of them.
/// </summary>
public sealed class IpcComServer : IDisposable
{
    private readonly string _name;
    private readonly List<IpcComStream> _clients = new();
    private readonly CancellationTokenSource _cancel = new();

    public IpcComServer(ProductTypeId type)
    {
        _name = IpcComStream.PipeName(type);
        Task.Run(AcceptAsync);
    }

    public event Action<string> Message;

    /// <summary>
    /// Writes to every connected app; one that has gone away is dropped.
    /// </summary>
    public void Write(string message)
    {
        lock (_clients)
        {
            foreach (var client in _clients.ToList())
            {
                try
                {
                    client.Write(message);
                }
                catch (IOException)
                {
                    _clients.Remove(client);
                    client.Dispose();
                }
                catch (ObjectDisposedException)
                {
                    _clients.Remove(client);
                }
            }
        }
    }

    public void Dispose()
    {
        _cancel.Cancel();
        lock (_clients)
        {
            _clients.ForEach(c => c.Dispose());
            _clients.Clear();
        }
    }

    private async Task AcceptAsync()
    {
        while (!_cancel.IsCancellationRequested)
        {
            var pipe = new NamedPipeServerStream(_name, PipeDirection.InOut, NamedPipeServerStream.MaxAllowedServerInstances,
                PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
            try
            {
                await pipe.WaitForConnectionAsync(_cancel.Token);
            }
            catch (OperationCanceledException)
            {
                pipe.Dispose();
                break;
            }

            var client = new IpcComStream(pipe);
            lock (_clients)
            {
                _clients.Add(client);
            }

            _ = ReadAsync(client);
        }
    }

    private async Task ReadAsync(IpcComStream client)
    {
        try
        {
            await client.ReadAsync(m => Message?.Invoke(m), _cancel.Token);
        }
        catch (Exception e) when (e is IOException or OperationCanceledException or ObjectDisposedException)
        {
        }
        catch (Exception e)
        {
            Fenrevel.Core.App.TaskExceptionLogger.Log(e);
        }

        lock (_clients)
        {
            _clients.Remove(client);
        }

        client.Dispose();
    }
}
