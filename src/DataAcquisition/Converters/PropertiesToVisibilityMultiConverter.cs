/*
 * Merges several Visibility values bound to one element into one: the element is Collapsed only
 * when every input is Collapsed, and Visible otherwise.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace FMB.Configurator.DataAcquisition.Converters
{
    public class PropertiesToVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null) return Visibility.Collapsed;

            // Hidden is not Collapsed, so [Collapsed, Hidden] gives Visible, while an empty array
            // gives Collapsed.
            return values.All(x => (Visibility) x == Visibility.Collapsed) 
                ? Visibility.Collapsed : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
