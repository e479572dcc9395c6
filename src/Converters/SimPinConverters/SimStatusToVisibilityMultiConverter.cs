using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Controls;
using UI.Core.Helpers;

namespace FMB.Configurator.Converters.SimPinConverters
{
    /// <summary>
    /// Shows its element only when the SIM is working and the SIM lock flag parses as false. It is the
    /// mirror of SimStatusSimLockToVisibilityMultiConverter below.
    /// </summary>
    public class SimStatusSimLockToVisibilityReverseMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return Visibility.Collapsed;
            }

            if (values.Length != 2)
            {
                return Visibility.Collapsed;
            }

            // Only the first two bindings are used: a SIM status and the SIM lock flag. An unset first
            // value counts as Absent, which then collapses.
            var simInfo = values[0] != DependencyProperty.UnsetValue ? (SimStatus)values[0] : SimStatus.Absent;

            if (simInfo == null)
                return Visibility.Collapsed;

            if (simInfo != SimStatus.Working)
            {
                return Visibility.Collapsed;
            }

            // The flag is read via ToString, so a bool or the text "True"/"False" both work.
            // Anything unparsable collapses the element.
            if (!bool.TryParse(values[1].ToString(), out var simLockEnabled))
            {
                return Visibility.Collapsed;
            }

            if (simLockEnabled)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Visible only when the SIM is working and the SIM lock flag parses as true. Every other input,
    /// including a missing or malformed binding, collapses.
    /// </summary>
    public class SimStatusSimLockToVisibilityMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null)
            {
                return Visibility.Collapsed;
            }

            if (values.Length != 2)
            {
                return Visibility.Collapsed;
            }

            var simInfo = values[0] != DependencyProperty.UnsetValue ? (SimStatus)values[0] : SimStatus.Absent;

            if (simInfo == null)
                return Visibility.Collapsed;

            if (simInfo != SimStatus.Working)
            {
                return Visibility.Collapsed;
            }

            if (!bool.TryParse(values[1].ToString(), out var simLockEnabled))
            {
                return Visibility.Collapsed;
            }

            if (simLockEnabled)
            {
                return Visibility.Visible;
            }

            return Visibility.Collapsed;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
