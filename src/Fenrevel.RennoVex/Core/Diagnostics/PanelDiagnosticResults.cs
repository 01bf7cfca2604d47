/*
 * Extends the ping outcome with the HTTP, TFTP and probe results that PanelSummaryStep combines
 * into its verdict.
 */
using Fenrevel.Panels.Common;

namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public class PanelDiagnosticResults : DiagnosticResults
    {
        public HttpProbeState HttpResult { get; set; }
        public DBStatus TftpResult { get; set; }
        public ProbeState ProbeResult { get; set; }
    }
}
