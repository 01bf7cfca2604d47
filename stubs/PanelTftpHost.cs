// Stand-in for a fire panel's TFTP service on UDP (port 69 on a real panel): Fenrevel.Networking.Tftp's TFTP Server on
// 127.0.0.1 answering reads with Fenrevel.Panels.Common's panel emulator files (TcpServer.TftpFileGetter) and storing
// writes through TcpServer.TftpFilePutter, as the emulator does for TFTP inside its TCP channel.
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.Networking.Tftp;

namespace Fenrevel.Panels.Common
{
    public sealed class PanelTftpHost : IDisposable
    {
        private readonly Server _server;

        public PanelTftpHost(TcpServer panel, IPEndPoint localEndPoint)
        {
            _server = new Server(localEndPoint);
            _server.GetRequest += (_, e) =>
            {
                var content = panel.TftpFileGetter(e.FileName, null);
                e.Result = content != null;
                e.Content = content?.ToArray();
            };
            _server.PutRequest += (_, e) =>
            {
                e.Result = true;
                e.Content = new MemoryStream();
            };
            _server.PutComplete += (_, e) => panel.TftpFilePutter(e.FileName, (MemoryStream)e.Content);
        }

        public IPEndPoint LocalEndPoint => _server.LocalEndPoint;

        public Task Run(CancellationToken token) => _server.Run(token);

        public void Dispose() => _server.Dispose();
    }
}
