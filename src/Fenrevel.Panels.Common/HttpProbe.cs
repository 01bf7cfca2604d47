using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Fenrevel.Panels.Common;

/// <summary>
/// Decides whether an address hosts a panel web page by looking at the start of its HTTP reply on
/// port 80.
/// </summary>
public sealed class HttpProbe
{
    private const string PanelHtmlString1 = "<TITLE>Example Alarm Systems, Inc.: Springfield</TITLE>";
    private const string PanelHtmlString2 = "EXAMPLE ALARM SYSTEMS";
    private const string PanelHtmlString3 = "PFC Series Addressable Fire Control";
        
    public static async Task<HttpProbeState> Probe(IPEndPoint endPoint)
    {
        try
        {
            var response = await HttpRequestAsync(endPoint.Address.ToString());
            // All three marker strings must appear. A missing one gives NotAPanel, not a failure.
            return response.Contains(PanelHtmlString1) && response.Contains(PanelHtmlString2) && response.Contains(PanelHtmlString3) ? HttpProbeState.Valid : HttpProbeState.NotAPanel;
        }
        catch (SocketException)
        {
            return HttpProbeState.CantConnect;
        }
        catch (Exception)
        {
            return HttpProbeState.GeneralFailure;
        }
    }

    private static async Task<string> HttpRequestAsync(string addr)
    {
        using var tcp = new TcpClient {NoDelay = true, LingerState = new LingerOption(true, 1)};
        await tcp.ConnectAsync(addr, 80);
        using var stream = tcp.GetStream();
        // The timeouts apply only to blocking calls. They do not limit the async connect or read
        // used here.
        tcp.SendTimeout = 500;
        tcp.ReceiveTimeout = 1000;

        var request = new StringBuilder();
        request.AppendLine("GET / HTTP/0.9");
        request.AppendLine("Host: " + addr);
        request.AppendLine("Connection: close");
        request.AppendLine();

        var requestBytes = Encoding.ASCII.GetBytes(request.ToString());
        await stream.WriteAsync(requestBytes, 0, requestBytes.Length);

        // Only one read of up to 1000 bytes is made, so the markers must appear within the first
        // chunk returned.
        var data = new byte[1000];
        var readBytes = await stream.ReadAsync(data, 0, data.Length);
        return Encoding.ASCII.GetString(data, 0, readBytes);
    }
}
