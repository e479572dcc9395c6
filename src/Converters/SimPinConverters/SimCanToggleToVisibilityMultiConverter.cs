using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.Security;
using UI.Core.Helpers;

namespace FMB.Configurator.Converters.SimPinConverters
{
    /// <summary>
    /// Multi value converter which controls visibility of "Can Toggle" checkbox.
    /// </summary>
    public class SimCanToggleToVisibilityMultiConverter : IMultiValueConverter
    {
        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Any missing or incomplete binding hides the checkbox.
            if (values == null)
            {
                return Visibility.Collapsed;
            }

            if (values.Length != 3)
            {
                return Visibility.Collapsed;
            }

            // The first value is only checked for null; its content is not used.
            var currentSim = values[0] as SimPinModel;
            var firstSim = values[1] as SimPinModel;
            var secondSim = values[2] as SimPinModel;

            if (firstSim == null || secondSim == null)
            {
                return Visibility.Collapsed;
            }

            // Toggling needs both SIM cards present.
            if (firstSim.SimStatus == SimStatus.Absent || secondSim.SimStatus == SimStatus.Absent)
            {
                return Visibility.Collapsed;
            }

            // At least one of the two SIMs must be active.
            if (!firstSim.Active && !secondSim.Active)
            {
                return Visibility.Collapsed;
            }

            if (currentSim == null)
            {
                return Visibility.Collapsed;
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns></returns>
        /// <exception cref="System.NotImplementedException"></exception>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
