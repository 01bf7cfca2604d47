using System.Globalization;
using System.Windows.Data;

namespace Fenrevel.Wpf.ValueConverters
{
    /// <summary>
    /// One-way value converter: derived classes give Convert only.
    /// </summary>
    public abstract class ValueConverterBase : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => Binding.DoNothing;
    }
}
