/*
 * Shared results contract exposing the ping outcome that the steps write and read.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public interface IDiagnosticResults
    {
        bool PingResult { get; set; }
    }
}
