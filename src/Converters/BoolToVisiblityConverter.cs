using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace VelteTor.Converters
{
    public class BoolToVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value and parameter are parsed from their strings as "True" or "False" in any case.
            // A null or non-boolean in either throws. Visible only when they match.
            if (bool.Parse(value.ToString()) == bool.Parse(parameter.ToString()))
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Collapsed;
            }

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null && value.Equals(Visibility.Visible))
            {
                // Returns the parameter unchanged when the target is Visible. Anything else leaves
                // the source as is.
                return parameter;
            }
            else
            {
                return Binding.DoNothing;
            }
        }
    }
}
