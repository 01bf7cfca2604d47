/*
 * Settings contract exposing the target IP address that the ping step uses.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public interface IDiagnosticSettings
    {
        string TargetIPAddress { get; }
    }
}
