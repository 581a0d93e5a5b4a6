/*
 * Formats a boxed float voltage for a one-way binding; ResultValidation.CoerceVoltage chooses the
 * text.
 */
using DetectorManager.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace DetectorManager.Converter
{
    /// <summary>
    /// Shows a voltage reading as ResultValidation.CoerceVoltage formats it.
    /// </summary>
    public class VoltageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing demands a boxed float, so a double or int throws InvalidCastException and
            // null throws NullReferenceException.
            return ResultValidation.CoerceVoltage((float)value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The text cannot be parsed back into a voltage.
            throw new NotSupportedException();
        }
    }
}
