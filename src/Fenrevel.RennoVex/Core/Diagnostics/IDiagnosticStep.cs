/*
 * A single runnable diagnostic step, with a label to show while it runs.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public interface IDiagnosticStep
    {
        string InProgressName { get; }

        Task<DiagnosticStepResult> RunAsync();
    }
}
