/*
 * Host checks for diagnostics: whether the server runs here, a communications probe that yields a
 * ProbeState, and replaceable delegates that locate the server client.
 */
using Fenrevel.Panels.Common;

namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public interface IDiagnostics
    {
        bool IsServerRunningThisComputer();

        Task<ProbeState> CommunicationsProbe(string ipAddress, string userCode, int portNumber);

        bool IsStudio { get; }

        Func<bool> IsServerClientThisComputer { get; set; }

        Func<string> GetServerClientIPAddress { get; set; }
    }
}
