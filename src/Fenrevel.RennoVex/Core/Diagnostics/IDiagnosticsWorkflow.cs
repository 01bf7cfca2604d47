/*
 * Read-only view of a workflow: its step count and lookup of a step by number.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public interface IDiagnosticsWorkflow
    {
        int StepCount { get; }

        IDiagnosticStep GetStep(int stepNumber);
    }
}
