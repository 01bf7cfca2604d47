/*
 * Runs every step of a diagnostics workflow in order for a named device, adding one result row per
 * step to Results.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Windows.Input;
using Fenrevel.RennoVex.Core.Diagnostics;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.Wpf.PanelDiagnostics.ViewModels;

public sealed class DiagnosticsWindowViewModel
{
    private readonly IDiagnosticsWorkflow _workflow;

    public DiagnosticsWindowViewModel(IDiagnosticsWorkflow workflow, string deviceName)
    {
        _workflow = workflow;
        DeviceName = deviceName;
        RunCommand = new AsyncDelegateCommand(RunAsync);
    }

    public ObservableCollection<DiagnosticResultViewModel> Results { get; } = [];

    public string DeviceName { get; }

    public ICommand RunCommand { get; }

    private async Task RunAsync()
    {
        // Each row is added before its step runs, and the next step starts only after the current
        // one finishes, so rows appear one at a time; a step that throws stops the remaining
        // steps.
        for (var stepNumber = 0; stepNumber < _workflow.StepCount; stepNumber++)
        {
            var resultViewModel = new DiagnosticResultViewModel(_workflow.GetStep(stepNumber));
            Results.Add(resultViewModel);
            await resultViewModel.RunAsync();
        }
    }
}
