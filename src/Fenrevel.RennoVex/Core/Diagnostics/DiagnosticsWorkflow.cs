/*
 * Keeps steps under zero-based numbers in the order they were added. The constructor always adds
 * Ping first, so Ping is step 0 in derived workflows too.
 */
namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public class DiagnosticsWorkflow : IDiagnosticsWorkflow
    {
        private readonly Dictionary<int, IDiagnosticStep> _steps = new();

        public DiagnosticsWorkflow(
            IDiagnosticSettings settings,
            DiagnosticResults result)
        {
            AddStep(new Ping(settings, result));
        }

        protected void AddStep(IDiagnosticStep step)
        {
            _steps.Add(StepCount++, step);
        }

        public int StepCount { get; private set; }

        public IDiagnosticStep GetStep(int stepNumber)
        {
            // Returns null for a number that has no step, e.g. GetStep(StepCount).
            return _steps.GetValueOrDefault(stepNumber);
        }
    }
}
