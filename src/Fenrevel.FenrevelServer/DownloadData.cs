/*
 * Carries one cloud blob transfer between the server and a panel and runs it over TFTP. Download
 * picks one of three paths: sending Data to the panel, receiving a file through a local
 * TftpClient, or handing the receive to the PanelRoute. Progress goes to the callback passed to
 * Download, and the outcome is kept in Status for the owner to poll; UploadResult then yields any
 * received bytes. Cancel and CancelRequest both trip the same token, which the TFTP calls observe.
 */
using Fenrevel.Core.App;
using Fenrevel.Panels.Common.Tftp;
using Fenrevel.Panels.Configuration;
using Fenrevel.Panels.Configuration.PanelFlash;
using Fenrevel.RennoVex.CloudConnector.CloudProtocol;
using Fenrevel.RennoVex.Network.FenrevelProtocol;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using static Fenrevel.RennoVex.CloudConnector.CloudProtocol.BlobAckStruct;
using static Fenrevel.RennoVex.CloudConnector.CloudProtocol.BlobRequestStruct;

namespace Fenrevel.FenrevelServer;

internal sealed class DownloadData : IDisposable
{
    /// <summary>
    /// Not running while the transfer is active; the manager starts it once the transfer ends, to
    /// time how long the result stays queryable.
    /// </summary>
    public Stopwatch TimeOut { get; } = new();

    /// <summary>
    /// Starts at BASE_WAITING so the manager's next service pass launches the transfer.
    /// </summary>
    public BlobAckStructEnum Status { get; set; } = BlobAckStructEnum.BASE_WAITING;

    public DownloadData()
    {
        TimeOut.Stop();
    }

    private const string GtsaPrefix = "GTSA7";

    private TftpClient? _client;
    /// <summary>
    /// Holds the bytes delivered by the PanelRoute.Upload callback until UploadResult takes them.
    /// </summary>
    private byte[]? _uploadResponse;

    private readonly CancellationTokenSource _cts = new();

    /// <summary>
    /// True sends Data to the panel; false receives a file from it.
    /// </summary>
    public bool ToDownload { get; set; }

    public PanelRoute? Route { get; set; }

    public byte[] Data { get; set; }

    public string Id { get; set; }

    public uint TotalBytes { get; set; }

    public uint CurrentBytes { get; set; }

    public string NetBIOSName { get; set; }

    public string User { get; set; }

    public string Password { get; set; }

    public BlobRequestTypeEnum RequestType { get; set; }

    public IApplicationExit? Exiter { get; set; }

    public void Cancel()
    {
        _cts.Cancel();
    }

    public Action<BlobAckStructEnum, byte[]> ResponseFunc { get; set; }

    /// <summary>
    /// Returns at once, because the work runs on a pool task or inside the route, so
    /// BASE_INPROGRESS is set before the transfer has finished. A cancel-operation request never
    /// transfers and is marked BASE_UNKNOWN.
    /// </summary>
    public void Download(Action<DownloadData, BlobAckStructEnum, uint, uint> func)
    {
        if (RequestType == BlobRequestTypeEnum.BRTE_CANCEL_OPERATION)
        {
            Status = BlobAckStructEnum.BASE_UNKNOWN;
            return;
        }
        if (ToDownload)
        {
            Task.Run(async () => await InternalDownload(func)).WithLoggingAndStop(Exiter);
        }
        else
        {
            if (Route is null)
            {
                Task.Run(async () => await InternalUpload(func)).WithLoggingAndStop(Exiter);
            }
            else
            {
                // With a route, the receive is delegated to the route, which stores its reply
                // through the lambda.
                Route.Upload(this, func, (byte[] a) => _uploadResponse = a);
            }
        }
        Status = BlobAckStructEnum.BASE_INPROGRESS;
    }

    public void Dispose()
    {
        _cts.Dispose();
    }

    /// <summary>
    /// Without a route, returns the bytes the current TftpClient received, or null if no client was
    /// created. With a route, the stored reply is handed out once and cleared, so a second call
    /// yields null.
    /// </summary>
    public byte[]? UploadResult()
    {
        if (Route is null)
        {
            return _client?.Success();
        }
        var tmp = _uploadResponse;
        _uploadResponse = null;
        return tmp;
    }

    public void CancelRequest()
    {
        _cts.Cancel();
    }

    /// <summary>
    /// Logs in by receiving a file named from the credentials and "Fenrevel_login", and the reply
    /// text picks the path. After "Login Successful", an optional configuration blob is sent on its
    /// own and removed from Data, and the rest of Data is then sent under the request's login id.
    /// "Panel Not Enabled" gives BASE_PANEL_NOT_ENABLED. Any other reply, a failed receive or an
    /// unresolved host gives BASE_FAILED.
    /// </summary>
    private async Task InternalDownload(Action<DownloadData, BlobAckStructEnum, uint, uint> func)
    {
        var addr = Route is null ? GetHost() : Route.PrimaryEndPoint();
        if (addr is not null)
        {
            _client = new TftpClient(addr.Address.ToString(), addr.Port, Exiter!);
            if (await _client.Receive(GetLoginId("Fenrevel_login"), _cts.Token))
            {
                byte[] data = _client.Success();
                var msg = Encoding.Default.GetString(data);
                if (msg.Length >= 16 && msg[..16] == "Login Successful")
                {
                    // Both markers must be present for the device path; if either is missing, the
                    // GTSA path below is tried instead.
                    int start = msg.IndexOf("VM1000 IP:", StringComparison.InvariantCulture);
                    int startTime = msg.IndexOf("VM1000 UNIX:", StringComparison.InvariantCulture);

                    if (start is not -1 && startTime is not -1)
                    {
                        // Each index is moved just past the colon that ends its marker, and each
                        // value runs to the next NUL character and is trimmed, so "VM1000 UNIX:
                        // 1234\0" yields the time "1234". If either NUL is missing, nothing is
                        // sent here.
                        start = msg.IndexOf(':', start) + 1;
                        startTime = msg.IndexOf(':', startTime) + 1;
                        int end = msg.IndexOf('\0', start);
                        int endTime = msg.IndexOf('\0', startTime);
                        if (end is not -1 && endTime is not -1)
                        {
                            var ip = msg[start..end].Trim();
                            var ms = new MemoryStream(Data);
                            // Any failure in this block is swallowed, so Data keeps its earlier
                            // contents, and the main send below still runs unless Status was
                            // already set to failed.
                            try
                            {
                                var config = new PanelConfigurationFileReader().ReadFromStream(ms);
                                if (config is not null && config.Count > 0 && config[0].Blob is not null)
                                {
                                    var time = msg[startTime..endTime].Trim();
                                    // The blob is sent only when its stored update time differs
                                    // from the time the device reported, so a configuration that
                                    // has not changed is not sent again.
                                    if (!config[0].GetStruct<Vm1000>().DbUpdateInUnixTime.ToString(System.Globalization.CultureInfo.InvariantCulture).Equals(time, StringComparison.InvariantCulture))
                                    {
                                        // The extracted address replaces the login client, and the
                                        // device is reached on TFTP port 69.
                                        _client = new TftpClient(ip, 69, Exiter!);
                                        if (!await _client.Send(GetLoginId("VM1000cfg"), _cts.Token, config[0].Blob!,
                                            (m, p, t) => OnProgress(m, p, t, func)))
                                        {
                                            Status = BlobAckStructEnum.BASE_FAILED;
                                        }
                                    }
                                    // The blob is stripped and Data rewritten whether or not it
                                    // was sent, so the later send to the panel never carries it.
                                    config[0].Blob = null;
                                    using var ms2 = new MemoryStream();
                                    new PanelConfigurationFileWriter().WriteToStream(ms2, config);
                                    Data = ms2.ToArray();
                                }
                            }
                            catch
                            {
                                // do nothing
                            }
                            finally
                            {
                                ms.Dispose();
                            }
                        }
                    }
                    else
                    {
                        var ms = new MemoryStream(Data);
                        try
                        {
                            var config = new PanelConfigurationFileReader().ReadFromStream(ms);
                            // Only a configuration whose first entry holds a blob and passes
                            // IsGtsa has that blob sent on its own, through the login client under
                            // the name "Blob001000". This block has no catch, so a read or send
                            // exception ends the task.
                            if (config is not null && config.Count > 0 && config[0].Blob is not null && IsGtsa(config[0]))
                            {
                                if (!await _client.Send(GetLoginId("Blob001000"), _cts.Token, config[0].Blob!,
                                    (m, p, t) => OnProgress(m, p, t, func)))
                                {
                                    Status = BlobAckStructEnum.BASE_FAILED;
                                }
                                config[0].Blob = null;
                                using var ms2 = new MemoryStream();
                                new PanelConfigurationFileWriter().WriteToStream(ms2, config);
                                Data = ms2.ToArray();
                            }
                        }
                        finally
                        {
                            ms.Dispose();
                        }
                    }

                    // A failed blob send skips the main send. A new client is created because the
                    // previous one may point at the device address taken from the reply.
                    if (Status != BlobAckStructEnum.BASE_FAILED)
                    {
                        _client = new TftpClient(addr.Address.ToString(), addr.Port, Exiter!);
                        if (await _client.Send(GetLoginId(), _cts.Token, Data, (m, p, t) => OnProgress(m, p, t, func)))
                        {
                            Status = BlobAckStructEnum.BASE_SUCCEEDED;
                        }
                        else
                        {
                            Status = BlobAckStructEnum.BASE_FAILED;
                        }
                    }
                }
                else if (msg.Length >= 17 && msg[..17] == "Panel Not Enabled")
                {
                    Status = BlobAckStructEnum.BASE_PANEL_NOT_ENABLED;
                }
                else
                {
                    Status = BlobAckStructEnum.BASE_FAILED;
                }
            }
            else
            {
                Status = BlobAckStructEnum.BASE_FAILED;
            }
        }
        else
        {
            Status = BlobAckStructEnum.BASE_FAILED;
        }
        // Cancellation overrides any outcome recorded above, so a cancelled transfer reports
        // BASE_UNKNOWN.
        if (_cts.IsCancellationRequested)
        {
            Status = BlobAckStructEnum.BASE_UNKNOWN;
        }
    }

    /// <summary>
    /// Receives the file named by GetLoginId straight from the panel; the received bytes stay in
    /// the client until UploadResult reads them.
    /// </summary>
    private async Task InternalUpload(Action<DownloadData, BlobAckStructEnum, uint, uint> func)
    {
        var addr = Route is null ? GetHost() : Route.PrimaryEndPoint();
        if (addr is not null)
        {
            _client = new TftpClient(addr.Address.ToString(), addr.Port, Exiter!);
            if (await _client.Receive(GetLoginId(), _cts.Token, (m, p, t) => OnProgress(m, p, t, func)))
            {
                Status = BlobAckStructEnum.BASE_SUCCEEDED;
            }
            else
            {
                Status = BlobAckStructEnum.BASE_FAILED;
            }
        }
        else
        {
            Status = BlobAckStructEnum.BASE_FAILED;
        }
    }

    /// <summary>
    /// Turns a TFTP progress report into a status, stores it, and forwards it with the byte counts
    /// to the callback given to Download, which in the manager is OnStatus.
    /// </summary>
    private void OnProgress(TftpWriteMode m, long progress, long total, Action<DownloadData, BlobAckStructEnum, uint, uint> func)
    {
        switch (m)
        {
            case TftpWriteMode.Failed:
                Status = BlobAckStructEnum.BASE_FAILED;
                break;
            case TftpWriteMode.Succeeded:
                Status = BlobAckStructEnum.BASE_UNKNOWN;
                break;
            default:
                Status = BlobAckStructEnum.BASE_INPROGRESS;
                break;
        }
        func(this, Status, (uint)progress, (uint)total);
    }

    /// <summary>
    /// A name that parses as an IP address is used directly; otherwise DNS is queried and its first
    /// IPv4 address is taken. The port is always 69, and any failure, including a lookup with no
    /// IPv4 result, returns null, which callers turn into BASE_FAILED.
    /// </summary>
    private IPEndPoint? GetHost()
    {
        try
        {
            if (!IPAddress.TryParse(NetBIOSName, out var ipAddress))
            {
                ipAddress = Dns.GetHostAddresses(NetBIOSName).First(x => x.AddressFamily == AddressFamily.InterNetwork);
            }
            return new IPEndPoint(ipAddress, 69);
        }
        catch
        {
            return null;
        }
    }

    /// <summary>
    /// An explicit file name takes precedence; otherwise the name follows RequestType. With User
    /// "u" and Password "p", BRTE_DS_CSV gives "u_p.Fenrevel_ds_csv", BRTE_FOO_TXT ignores the
    /// credentials, and unlisted types fall back to the config name.
    /// </summary>
    private string GetLoginId(string fileName = "")
    {
        if (!string.IsNullOrEmpty(fileName))
        {
            return User + "_" + Password + "." + fileName;
        }
        switch (RequestType)
        {
            case BlobRequestTypeEnum.BRTE_CONFIG:
                return User + "_" + Password + ".Fenrevel_cfg";
            case BlobRequestTypeEnum.BRTE_FOO_TXT:
                return "foo.txt";
            case BlobRequestTypeEnum.BRTE_DS_CSV:
                return User + "_" + Password + ".Fenrevel_ds_csv";
            default:
                return User + "_" + Password + ".Fenrevel_cfg";
        }
    }

    /// <summary>
    /// A name longer than seven characters is compared from its sixth character on, so a
    /// ten-character name matches only if its last five characters equal GtsaPrefix. A name of up
    /// to seven characters is compared whole.
    /// </summary>
    private static bool IsGtsa(PanelConfiguration config)
    {
        var tmp = config.GetStruct<EthernetId>().Options.NetBiosName;
        if (tmp.Length > 7)
        {
            tmp = tmp[5..];
        }
        return tmp == GtsaPrefix;
    }
}
