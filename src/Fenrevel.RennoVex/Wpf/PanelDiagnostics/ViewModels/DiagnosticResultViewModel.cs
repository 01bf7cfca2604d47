/*
 * Wraps one diagnostic step for display. A row starts marked in progress, and RunAsync awaits the
 * step once and copies its details, severity and message into bindable properties.
 */
using System.Threading.Tasks;
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.Wpf.PanelDiagnostics.ViewModels;

public sealed class DiagnosticResultViewModel(IDiagnosticStep model) : BindableBase
{
    private string? _message;
    private DiagnosticStepResultDetails? _details;
    private DiagnosticStepResultSeverity _severity;
    /// <summary>
    /// Starts true, so a newly added row shows as running before its result arrives.
    /// </summary>
    private bool _inProgress = true;

    public string InProgressName { get; } = model.InProgressName;

    public string? Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public bool InProgress
    {
        get => _inProgress;
        set => SetProperty(ref _inProgress, value);
    }

    public DiagnosticStepResultDetails? Details
    {
        get => _details;
        set => SetProperty(ref _details, value);
    }

    public DiagnosticStepResultSeverity Severity
    {
        get => _severity;
        set => SetProperty(ref _severity, value);
    }

    public async Task RunAsync()
    {
        var result = await model.RunAsync();
        // InProgress is cleared first, so the view leaves its running state before the result
        // fields fill in.
        InProgress = false;
        Details = result.Details;
        Severity = result.Severity;
        Message = result.DiagnosticMessage;
    }
}
