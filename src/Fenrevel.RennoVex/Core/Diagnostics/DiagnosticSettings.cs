/*
 * Immutable settings holding the IP address that the ping step targets; subclasses add
 * panel-specific values.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public class DiagnosticSettings : IDiagnosticSettings
    {
        public DiagnosticSettings(string targetIPAddress)
        {
            TargetIPAddress = targetIPAddress;
        }

        public string TargetIPAddress { get; }
    }
}
