using DetectorManager.Model;
using DetectorManager.ViewModel;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace DetectorManager.Converter
{
    /// <summary>
    /// Shows a resistance reading as ResultValidation.CoerceResistance formats it. Bound to one
    /// value it shows that value; bound to R+, R- and a PipeOverviewMode it shows R+, R- or the
    /// average of both, as the mode says.
    /// </summary>
    public class ResistanceConverter : IValueConverter, IMultiValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ResultValidation.CoerceResistance((float)value);
        }

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // A multi-binding hands in UnsetValue until each of its sources can be read.
            if (!(values[0] is float positive) || !(values[1] is float negative) || !(values[2] is PipeOverviewMode mode))
            {
                return DependencyProperty.UnsetValue;
            }

            switch (mode)
            {
                case PipeOverviewMode.PositiveResistance:
                    return ResultValidation.CoerceResistance(positive);
                case PipeOverviewMode.NegativeResistance:
                    return ResultValidation.CoerceResistance(negative);
                default:
                    return ResultValidation.CoerceResistance((positive + negative) / 2);
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
