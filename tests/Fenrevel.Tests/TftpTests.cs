using System.Collections.Concurrent;
using System.Net;
using Fenrevel.Networking.Tftp;
using Xunit;

namespace Fenrevel.Tests;

public class TftpTests
{
    private static readonly byte[] File1024 = Enumerable.Range(0, 1024).Select(i => (byte)i).ToArray();

    private static (Server, CancellationTokenSource, ConcurrentDictionary<string, byte[]>) StartServer()
    {
        var files = new ConcurrentDictionary<string, byte[]>();
        var server = new Server(new IPEndPoint(IPAddress.Loopback, 0));
        server.GetRequest += (_, e) =>
        {
            e.Result = files.TryGetValue(e.FileName, out var content);
            e.Content = content;
            e.ErrorMessage = e.Result ? null : "No such file " + e.FileName;
        };
        server.PutRequest += (_, e) =>
        {
            e.Result = !e.FileName.StartsWith("readonly");
            e.Content = new MemoryStream();
        };
        server.PutComplete += (_, e) =>
        {
            using var copy = new MemoryStream();
            e.Content.CopyTo(copy);
            files[e.FileName] = copy.ToArray();
        };
        var cancel = new CancellationTokenSource();
        server.Run(cancel.Token);
        return (server, cancel, files);
    }

    [Theory]
    [InlineData(1024)]
    [InlineData(700)]
    [InlineData(0)]
    public void PutThenGetMovesTheFileOverUdp(int length)
    {
        var (server, cancel, files) = StartServer();
        using (server)
        using (cancel)
        {
            var address = $"127.0.0.1:{server.LocalEndPoint.Port}";
            var data = File1024[..length];

            using var put = Client.CreatePut(address, "panel.bin", data, 0);
            Assert.True(put.Execute());
            // the server acknowledges the last block before it hands the file on
            Assert.True(SpinWait.SpinUntil(() => files.ContainsKey("panel.bin"), 5000));
            Assert.Equal(data, files["panel.bin"]);
            Assert.Equal(length, put.BytesTransferred);

            using var get = Client.CreateGet(address, "panel.bin");
            while (!get.Complete)
            {
                get.Service();
                Thread.Sleep(1);
            }

            Assert.True(get.Success);
            Assert.Equal(data, get.Content);
            cancel.Cancel();
        }
    }

    [Fact]
    public void RefusedNamesGiveTheTftpError()
    {
        var (server, cancel, _) = StartServer();
        using (server)
        using (cancel)
        {
            var address = $"127.0.0.1:{server.LocalEndPoint.Port}";

            using var get = Client.CreateGet(address, "missing.txt");
            Assert.False(get.Execute());
            Assert.Equal("No such file missing.txt", get.ErrorMessage);
            Assert.Empty(get.Content);

            using var put = Client.CreatePut(address, "readonly.cfg", File1024, 0);
            Assert.False(put.Execute());
            Assert.Equal("File not accepted", put.ErrorMessage);
            cancel.Cancel();
        }
    }

    [Fact]
    public async Task TftpClientReportsARefusedPutAsFailed()
    {
        var (server, cancel, _) = StartServer();
        using (server)
        using (cancel)
        {
            var client = new Panels.Common.Tftp.TftpClient("127.0.0.1", server.LocalEndPoint.Port, Core.App.ApplicationExit.DoNothing);

            Assert.False(await client.Send("readonly.cfg", cancel.Token, File1024, null));
            cancel.Cancel();
        }
    }

    [Fact]
    public void SilentServerFailsAfterTheRetries()
    {
        using var silent = new System.Net.Sockets.UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        using var get = Client.CreateGet($"127.0.0.1:{((IPEndPoint)silent.Client.LocalEndPoint).Port}", "foo.txt");
        get.Timeout = 50;
        get.Retries = 2;

        Assert.False(get.Execute());
        Assert.Equal(2, get.DiagnosticsRetriesUsed);
    }
}
