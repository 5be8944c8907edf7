using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace VelteTor.Converters
{
    public class IntToVisiblityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Value and parameter are parsed as integers; a null or non-numeric text in either
            // throws. Visible only on equality, e.g. value 2 with parameter "2".
            if (int.Parse(value.ToString()) == int.Parse(parameter.ToString()))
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
