/*
 * Starts the two network checks: an HTTP probe on port 80 of the parsed target address, and a
 * database status fetch using the user code.
 */
using System.Net;
using Fenrevel.Core.App;
using Fenrevel.Panels.Common;

namespace Fenrevel.RennoVex.Core.PanelDiagnostics;

internal static class PanelDiagnostics
{
    /// <summary>
    /// IPAddress.Parse throws FormatException on invalid text, so a bad address fails here, not
    /// inside the probe.
    /// </summary>
    public static Task<HttpProbeState> HttpStatusAsync(string ipAddress) => HttpProbe.Probe(new IPEndPoint(IPAddress.Parse(ipAddress), 80));

    public static Task<DBStatus> TftpStatusAsync(string ipAddress, string userCode) => DBFetcher.GetDBStatusFromNetwork(ApplicationExit.DoNothing, userCode, ipAddress);
}
