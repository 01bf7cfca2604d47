/*
 * Exposes one shared Windows Forms color picker to WPF code, copying the color across channel by
 * channel.
 */
using System.Drawing;
using System.Windows.Forms;
using Color = System.Windows.Media.Color;

namespace Fenrevel.RennoVex.Wpf.Controls;

public static class ColorDialog
{
    /// <summary>
    /// Static, so the last chosen color carries over to later calls.
    /// </summary>
    private static readonly System.Windows.Forms.ColorDialog _dialog = new();

    public static Color Color
    {
        get => Color.FromArgb(_dialog.Color.A, _dialog.Color.R, _dialog.Color.G, _dialog.Color.B);
        set => _dialog.Color = System.Drawing.Color.FromArgb(value.A, value.R, value.G, value.B);
    }

    public static bool ShowDialog() => _dialog.ShowDialog() == DialogResult.OK;
}
