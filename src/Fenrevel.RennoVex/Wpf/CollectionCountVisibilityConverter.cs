using System.Globalization;
using System.Windows;
using Fenrevel.Wpf.ValueConverters;
// Adding CollectionCountConverter to RennoVex.Wpf because it is currently being used only in RennoVex.Wpf.

namespace Fenrevel.RennoVex.Wpf;

/// <summary>
///     The <see cref="CollectionCountVisibilityConverter" /> class provides a one-way data binding from a collection size
///     to a visibility property. Can be set to invert boolean.
/// </summary>
public sealed class CollectionCountVisibilityConverter : ValueConverterBase
{
    /// <summary>
    /// Two shared instances, created lazily on first use; the constructor is private so XAML refers
    /// to the static properties.
    /// </summary>
    private static CollectionCountVisibilityConverter? _collapse;
    private static CollectionCountVisibilityConverter? _inverseCollapse;

    private CollectionCountVisibilityConverter(bool isInverse, Visibility nonVisible)
    {
        IsInverse = isInverse;
        NonVisible = nonVisible;
    }

    private bool IsInverse { get; }
    private Visibility NonVisible { get; }
    public static CollectionCountVisibilityConverter Collapse =>
        _collapse ??= new CollectionCountVisibilityConverter(false, Visibility.Collapsed);

    public static CollectionCountVisibilityConverter InverseCollapse =>
        _inverseCollapse ??= new CollectionCountVisibilityConverter(true, Visibility.Collapsed);

    /// <summary>
    /// Normal: a count above zero is Visible, zero or negative is Collapsed. Inverse: only zero or
    /// negative is Visible. Any value that is not an int gives UnsetValue, so the binding falls
    /// back.
    /// </summary>
    public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is int intValue)
        {
            if (IsInverse && intValue > 0 || !IsInverse && intValue <= 0)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        return DependencyProperty.UnsetValue;
    }
}
