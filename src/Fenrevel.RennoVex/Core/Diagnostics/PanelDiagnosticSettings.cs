/*
 * Panel diagnostic settings. On top of the target address, they carry the IDiagnostics host
 * interface and the user code, port and serial number that PanelSummaryStep compares with the
 * panel's stored configuration.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public sealed class PanelDiagnosticSettings : DiagnosticSettings
    {
        public PanelDiagnosticSettings(
            IDiagnostics diagnostics,
            string targetIPAddress,
            string userCode,
            int portNumber,
            string serialNumber)
            : base(targetIPAddress)
        {
            DiagnosticsInterface = diagnostics;
            UserCode = userCode;
            PortNumber = portNumber;
            SerialNumber = serialNumber;
        }

        public IDiagnostics DiagnosticsInterface { get; }
        public string UserCode { get; }
        public int PortNumber { get; }
        public string SerialNumber { get; }
    }
}
