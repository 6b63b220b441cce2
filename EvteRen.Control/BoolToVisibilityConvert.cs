/*
 * Converts a bound value to Visible or Collapsed for one-way bindings. With no parameter, the
 * value is read as an integer and zero hides the element. With a parameter, both are read as
 * booleans and the element shows only when they match. Null values and any parse failure give
 * Collapsed.
 */
using System;
using System.Windows.Data;

namespace EvteRen.Control
{
    /// <summary>
    /// 将数值或布尔值转换为可见性
    /// </summary>
    public class BoolToVisibilityConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter,
                          System.Globalization.CultureInfo culture)
        {
            try
            {
                if (parameter == null)
                {
                    if (value == null)
                        return System.Windows.Visibility.Collapsed;
                    else
                    {
                        // Example: 3 gives Visible and 0 gives Collapsed; a bool value such as
                        // true fails int.Parse and falls to the catch, giving Collapsed.
                        if (int.Parse(value.ToString()) == 0)
                            return System.Windows.Visibility.Collapsed;
                        else
                            return System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    if (value == null)
                        return System.Windows.Visibility.Collapsed;

                    bool _value = bool.Parse(value.ToString());
                    bool _parameter = bool.Parse(parameter.ToString());
                    // Visible when value and parameter are equal, e.g. value false with parameter
                    // "False" gives Visible, while value true with "False" gives Collapsed.
                    if (_value && _parameter || !_value && !_parameter)
                        return System.Windows.Visibility.Visible;
                    else
                        return System.Windows.Visibility.Collapsed;
                }
            }
            catch (Exception)
            {

                return System.Windows.Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
                System.Globalization.CultureInfo culture)
        {
            // Only one-way conversion is supported; a two-way binding writing back would throw.
            throw new NotSupportedException();
        }
    }
}
