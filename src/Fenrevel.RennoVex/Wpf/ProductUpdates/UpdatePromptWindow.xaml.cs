/*
 * Shows the update prompt owned by the main window, lets the view model close it, and loads any
 * RTF release notes into the rich text box.
 */
using System.IO;
using System.Windows;
using Fenrevel.Wpf.Extensions;

namespace Fenrevel.RennoVex.Wpf.ProductUpdates;

public partial class UpdatePromptWindow
{
    public UpdatePromptWindow(UpdatePromptViewModel viewModel)
    {
        Owner = Application.Current.MainWindow;
        InitializeComponent();
        DataContext = viewModel;
        viewModel.CloseUpdatePrompt = Close;

        if (viewModel.HasReleaseNotesRtf)
        {
            using var stream = new MemoryStream(viewModel.ReleaseNotesRtf!);
            ReleaseNotesRichTextBox.Selection.Load(stream, DataFormats.Rtf);
        }
    }
}
