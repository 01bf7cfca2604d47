/*
 * Shows a header and message bound to the window itself, and swallows Alt+F4 and Alt+Space so the
 * user can neither close it nor open its system menu.
 */
using System.Windows;
using System.Windows.Input;
using Fenrevel.Wpf;

namespace Fenrevel.RennoVex.Wpf.Controls;

public sealed partial class LoadingWindow
{
    public LoadingWindow(string header, string loadingMessage)
    {
        Owner = this.GetDefaultOwner();
        Header = header;
        LoadingMessage = loadingMessage;
        DataContext = this;
        InitializeComponent();
        KeyDown += OnKeyDown;
    }

    public string Header { get; }

    public string LoadingMessage { get; }

    private static void OnKeyDown(object sender, KeyEventArgs e)
    {
        e.Handled = e.Key == Key.System && e.SystemKey.In(Key.F4, Key.Space);
    }
}
