/*
 * Backs an update prompt that describes an available package and, on the update command, downloads
 * and installs it through the auto-update client while reporting percentage progress. The exit
 * action is handed to the client. A Win32 failure during the install closes the prompt through
 * CloseUpdatePrompt, which the window sets. Closing disposes the view model, which cancels any
 * running download through the shared cancellation source.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Fenrevel.AutoUpdate;
using Fenrevel.Licensing;
using Fenrevel.Localization;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.Wpf.ProductUpdates;

public sealed class UpdatePromptViewModel : BindableBase, IDisposable
{
    private readonly AutoUpdateClient _client;
    private readonly AutoUpdatePackageInfo _packageInfo;
    private readonly Action _exit;
    private readonly CancellationTokenSource _cancellationTokenSource = new();
    private int _progressPercent;
    private bool _updateInProgress;
    private bool _isDisposed;

    public UpdatePromptViewModel(AutoUpdateClient client, AutoUpdatePackageInfo packageInfo, string title, Action exit)
    {
        _client = client;
        _packageInfo = packageInfo;
        Title = title;
        _exit = exit;
        // The title and the package version each fill two placeholders, and the current version
        // comes from the client.
        Description = Localization.Resources.Version_placeholder0_is_available_Current_placeholder1_version_placeholder2_Update_placeholder3_to_version_placeholder4.FormatCurrentCulture(_packageInfo.Version, Title, _client.AppVersion, Title, _packageInfo.Version);
        ReleaseNotesRtf = _packageInfo.ReleaseNotesRtf;
        UpdateCommand = new AsyncDelegateCommand(StartDownloadAsync);
        CloseCommand = new DelegateCommand(Dispose);
    }

    public System.Windows.Input.ICommand UpdateCommand { get; }

    public System.Windows.Input.ICommand CloseCommand { get; }

    public string Title { get; }

    public string Description { get; }

    public byte[] ReleaseNotesRtf { get; }

    public bool HasReleaseNotesRtf => ReleaseNotesRtf != null;

    public Action? CloseUpdatePrompt { get; set; }

    public int ProgressPercent
    {
        get => _progressPercent;
        set => SetProperty(ref _progressPercent, value);
    }

    public bool UpdateInProgress
    {
        get => _updateInProgress;
        set => SetProperty(ref _updateInProgress, value);
    }

    public void Dispose()
    {
        // The guard makes repeated closes harmless, because Cancel on an already disposed token
        // source would throw.
        if (_isDisposed)
        {
            return;
        }

        _cancellationTokenSource.Cancel();
        _cancellationTokenSource.Dispose();
        _isDisposed = true;
    }

    public async Task StartDownloadAsync()
    {
        UpdateInProgress = true;
        try
        {
            await _client.DownloadAndInstallAsync(_packageInfo, _cancellationTokenSource.Token, ClientProgressChanged, _exit);
        }
        catch (Win32Exception)
        {
            CloseUpdatePrompt!.Invoke();
        }
    }

    /// <summary>
    /// For example, 2,500 of 10,000 bytes gives 100 × 2500 / 10000 = 25; multiplying first stops
    /// integer division from truncating to zero.
    /// </summary>
    private void ClientProgressChanged(long contentLength, long bytesDownloaded) => ProgressPercent = (int)(100 * bytesDownloaded / contentLength);
}
