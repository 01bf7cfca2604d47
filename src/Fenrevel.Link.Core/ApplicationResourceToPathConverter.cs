using Fenrevel.Wpf.ValueConverters;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Fenrevel.Link.Core
{
    /// <summary>
    /// Represents a value converter that converts an application resource name to a pack URI.
    /// </summary>
    internal sealed class ApplicationResourceToPathConverter : ValueConverterBase
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is string resourceName)
            {
                return "pack://application:,,,/" + resourceName;
            }

            // Non-string input leaves the target value unchanged rather than producing an invalid
            // URI.
            return Binding.DoNothing;
        }
    }
}
