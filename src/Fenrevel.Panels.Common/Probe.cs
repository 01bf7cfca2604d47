using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using Fenrevel.Core.App;

namespace Fenrevel.Panels.Common;

/// <summary>
/// Checks whether a panel answers at an endpoint by connecting and logging in. The result is the
/// highest ProbeState reached within a time limit.
/// </summary>
public sealed class Probe : IClientPanelConnection, IDisposable
{
    private readonly IApplicationExit _exiter;

    private readonly ClientConnection _panelConnection;
    private CancellationTokenSource? _cancellationTokenSource;
    private ProbeState _highestState;

    public Probe(IApplicationExit exiter, IPEndPoint endPoint, string password)
    {
        _exiter = exiter;
        _panelConnection = new ClientConnection(this, exiter, endPoint, string.Empty, string.Empty, password, null);
        _highestState = ProbeState.Nonexistant;
    }

    public void Dispose()
    {
        _cancellationTokenSource?.Cancel();
        _panelConnection.Dispose();
    }

    /// <summary>
    /// The waiter starts before Start so the timeout counts from the connection attempt. The probe
    /// disposes itself once done and cannot be reused.
    /// </summary>
    public async Task<ProbeState> GetState(int timeout)
    {
        using var cancellationTokenSource = new CancellationTokenSource();
        _cancellationTokenSource = cancellationTokenSource;
        var waiter = WaitForState(timeout, cancellationTokenSource.Token);
        await _panelConnection.Start(cancellationTokenSource.Token);
        await Task.WhenAny(waiter.WithLoggingAndStop(_exiter));
        var ret = _highestState;
        Dispose();
        return ret;
    }
    private async Task<ProbeState> WaitForState(int timeout, CancellationToken token)
    {
        var task = Task.Delay(timeout, token);

        do
        {
            // Cancelling the token makes this delay throw, so a Dispose during the wait ends the
            // wait with an exception.
            await Task.Delay(50, token);
        }
        // Polls every 50 ms. It stops early on Valid or Inaccessible, since SetState keeps the
        // highest value and these are taken to be final.
        while (_highestState != ProbeState.Valid &&
               _highestState != ProbeState.Inaccessible &&
               !token.IsCancellationRequested &&
               !task.IsCompleted);

        return _highestState;
    }

    /// <summary>
    /// The state only ever rises, so a later, lower report cannot hide a better result seen
    /// earlier.
    /// </summary>
    private void SetState(ProbeState value)
    {
        if (value > _highestState)
        {
            _highestState = value;
        }
    }

    void IClientPanelConnection.OnLoginResponse(ClientConnection connection, bool success)
    {
        SetState(success ? ProbeState.GotResponse : ProbeState.Inaccessible);
    }

    void IClientPanelConnection.OnVersion(ClientConnection connection, string version) => SetState(ProbeState.Valid);

    void IClientPanelConnection.OnConnectionState(ClientConnection connection, ConnectionState state)
    {
        switch (state)
        {
            case ConnectionState.SocketRefused:
                SetState(ProbeState.Refused);
                break;
            case ConnectionState.Connected:
                SetState(ProbeState.Established);
                // Asking for the version after connecting lets a reply raise the state to Valid.
                connection.RequestVersion(0);
                break;
            case ConnectionState.InvalidLogin:
            case ConnectionState.Disconnected:
            default:
                break;
        }
    }

    void IClientPanelConnection.OnRefreshEnd()
    {
    }

    void IClientPanelConnection.OnHeartbeat(ClientConnection connection, string serialNumber)
    {
    }

    void IClientPanelConnection.OnDBVersion(ClientConnection connection, string version)
    {
    }

    void IClientPanelConnection.OnCmdResponse(ClientConnection connection, uint tid, uint errCode, string name)
    {
    }

    void IClientPanelConnection.OnEvent(ClientConnection connection, Event evt)
    {
    }

    void IClientPanelConnection.OnSmokeMask(ClientConnection connection, string id, List<int> zones)
    {
    }

    void IClientPanelConnection.OnSilenceState(ClientConnection connection, SilenceState state)
    {
    }

    void IClientPanelConnection.OnTftpData(ClientConnection connection, uint block, byte[] data, bool needsAck)
    {
    }

    void IClientPanelConnection.OnTftpDataAck(ClientConnection connection, uint block)
    {
    }

    void IClientPanelConnection.OnTftpHeader(ClientConnection connection, byte[] data)
    {
    }

    void IClientPanelConnection.OnTftpDone(ClientConnection connection)
    {
    }

    void IClientPanelConnection.OnTftpAbort(ClientConnection connection, string? reason)
    {
    }

    void IClientPanelConnection.OnResound24Hour(ClientConnection connection)
    {
    }

    void IClientPanelConnection.OnRemoteData(ClientConnection connection, RemoteData remoteData)
    {
    }

    void IClientPanelConnection.OnCsCID(ClientConnection connection, string cid)
    {
    }

    void IClientPanelConnection.OnCsSIA(ClientConnection connection, string sia)
    {
    }

    void IClientPanelConnection.OnCsTransportMessage(ClientConnection connection, bool begin)
    {
    }

    void IClientPanelConnection.OnPanelStatus(
        ClientConnection connection,
        uint utid,
        string name,
        string serialNumber,
        string versionId,
        uint dbVersion,
        uint lastEventSequence,
        uint rennoVexStatus)
    {
    }

    void IClientPanelConnection.OnSntp(ClientConnection connection, NtpHeader request)
    {
    }

    void IClientPanelConnection.OnWalktest(
        ClientConnection connection,
        uint utid,
        uint flags,
        uint duration)
    {
    }

    void IClientPanelConnection.OnCommission(ClientConnection connection, uint utid, uint duration)
    {
    }

    void IClientPanelConnection.OnCommissionTimer(ClientConnection connection, uint duration)
    {
    }

    void IClientPanelConnection.OnOverflow(ClientConnection connection)
    {
    }

    void IClientPanelConnection.OnUnknownXml(ClientConnection connection, XmlElement msg)
    {
    }
}
