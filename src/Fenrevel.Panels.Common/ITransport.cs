/*
 * Abstracts a disposable byte transport that is started, stopped and written to with Send, and
 * that reports received data, connects, disconnects and refusals through events.
 */
namespace Fenrevel.Panels.Common
{
    public interface ITransport : IDisposable
    {
        void Start();
        void Stop();

        void Send(byte[] data);

        event EventHandler<TcpDataReceivedEventArgs> DataReceived;
        event EventHandler<TcpConnectedEventArgs> Connected;
        event EventHandler<TcpDisconnectedEventArgs> Disconnected;
        event EventHandler<TcpDisconnectedEventArgs> ConnectionRefused;

        string RemoteName { get; }
    }
}
