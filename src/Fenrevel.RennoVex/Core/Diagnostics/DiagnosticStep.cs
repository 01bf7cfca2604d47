/*
 * Base for diagnostic steps: stores the label shown while a step runs and supplies the shared
 * summary headline that the summary steps report.
 */
using Resources = Fenrevel.Localization.Resources;

namespace Fenrevel.RennoVex.Core.Diagnostics
{
    internal abstract class DiagnosticStep : IDiagnosticStep
    {
        protected readonly string TestResults = Resources.Diagnostics_Summary;

        protected DiagnosticStep(string inProgressName)
        {
            InProgressName = inProgressName;
        }

        public string InProgressName { get; }

        public abstract Task<DiagnosticStepResult> RunAsync();
    }
}
