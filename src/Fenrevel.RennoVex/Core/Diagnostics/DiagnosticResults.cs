/*
 * Holds the ping outcome: the ping step writes it and the summary steps read it.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public class DiagnosticResults : IDiagnosticResults
    {
        public bool PingResult { get; set; }
    }
}
