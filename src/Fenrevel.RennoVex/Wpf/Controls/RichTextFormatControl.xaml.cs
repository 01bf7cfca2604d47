/*
 * Hosts a Windows Forms rich text box in WPF and feeds it RTF markup through the bindable Text
 * property. Clicked links open through the shell, and on unload the click handler is removed and
 * the forms host disposed.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using Forms = System.Windows.Forms;

namespace Fenrevel.RennoVex.Wpf.Controls;

public sealed partial class RichTextFormatControl
{
    public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(RichTextFormatControl), new FrameworkPropertyMetadata(null, OnTextChanged));

    public RichTextFormatControl()
    {
        InitializeComponent();
        Unloaded += OnUnloaded;
        RichTextBox.LinkClicked += OnLinkClicked;
    }

    public string Text
    {
        get => (string)GetValue(TextProperty);
        set => SetValue(TextProperty, value);
    }

    private static void OnTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((RichTextFormatControl)d).RichTextBox.Rtf = e.NewValue?.ToString();

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        RichTextBox.LinkClicked -= OnLinkClicked;
        WindowsFormsHost?.Dispose();
    }

    /// <summary>
    /// UseShellExecute makes the link text open in its default handler instead of being started as
    /// an executable.
    /// </summary>
    private static void OnLinkClicked(object sender, Forms.LinkClickedEventArgs e) => Process.Start(new ProcessStartInfo(e.LinkText!) { UseShellExecute = true });
}
