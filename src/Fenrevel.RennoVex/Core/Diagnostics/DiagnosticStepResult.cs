/*
 * Immutable result types returned by diagnostic steps: a headline message, a severity and optional
 * details made of result text and warning notes. Results can only be built through the Success,
 * Fail and Warn factories because the constructor is private, and each pair of overloads differs
 * only in whether details are supplied.
 */
using System.Collections.Generic;

namespace Fenrevel.RennoVex.Core.Diagnostics
{
    public sealed class DiagnosticStepNotesDetails
    {
        public DiagnosticStepNotesDetails(string text, DiagnosticStepResultSeverity severity)
        {
            Text = text;
            Severity = severity;
        }

        public string Text { get; }
        public DiagnosticStepResultSeverity Severity { get; }
    }

    public sealed class DiagnosticStepResultDetails
    {
        public DiagnosticStepResultDetails(string results, List<DiagnosticStepNotesDetails> notes)
        {
            Results = results;
            // Notes may be null: PanelSummaryStep passes null when it has nothing to note, and
            // SipSummaryStep passes null as well.
            Notes = notes;
        }

        public string Results { get; }
        public List<DiagnosticStepNotesDetails> Notes { get; }
    }

    /// <summary>
    /// The declared order gives Success 0, Warning 1 and Failure 2, and the same enum grades both
    /// whole results and individual notes.
    /// </summary>
    public enum DiagnosticStepResultSeverity
    {
        Success,
        Warning,
        Failure
    }

    public sealed class DiagnosticStepResult
    {
        private DiagnosticStepResult(
            string diagnosticMessage,
            DiagnosticStepResultDetails details,
            DiagnosticStepResultSeverity severity)
        {
            DiagnosticMessage = diagnosticMessage;
            Details = details;
            Severity = severity;
        }

        public string DiagnosticMessage { get; }
        public DiagnosticStepResultSeverity Severity { get; }
        public DiagnosticStepResultDetails Details { get; }

        /// <summary>
        /// Success, Fail and Warn without details.
        /// </summary>
        public static DiagnosticStepResult Success(string message)
        {
            // Passes null details, so Details is null on any result made by one of the
            // one-argument factories.
            return Success(message, null);
        }

        public static DiagnosticStepResult Success(string message, DiagnosticStepResultDetails details)
        {
            return new DiagnosticStepResult(message, details, DiagnosticStepResultSeverity.Success);
        }

        public static DiagnosticStepResult Fail(string message) => Fail(message, null);

        public static DiagnosticStepResult Fail(string message, DiagnosticStepResultDetails details)
        {
            return new DiagnosticStepResult(message, details, DiagnosticStepResultSeverity.Failure);
        }

        public static DiagnosticStepResult Warn(string message) => Warn(message, null);

        public static DiagnosticStepResult Warn(string message, DiagnosticStepResultDetails details)
        {
            return new DiagnosticStepResult(message, details, DiagnosticStepResultSeverity.Warning);
        }
    }
}
