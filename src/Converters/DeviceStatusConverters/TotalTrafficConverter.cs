using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.Converters.Helpers;
using FMB.Configurator.DeviceInternalStatuses;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    /// <summary>
    /// Expects [sent bytes, received bytes]: their sum in its highest unit under "status.total". A
    /// missing or non-numeric count gives a null value.
    /// </summary>
    public class TotalTrafficConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Sent comes first and received second. The sum does not depend on the order, but both
            // are required.
            if (values == null || (values.Length != 2))
                return DependencyProperty.UnsetValue;

            if (!(values[0] is InternalStatus sentStatus && values[1] is InternalStatus receivedStatus))
                return DependencyProperty.UnsetValue;

            // Negative or fractional text fails ulong.TryParse and gives a null value.
            if (sentStatus.Value == null || receivedStatus.Value == null
                || !ulong.TryParse(sentStatus.Value.ToString(), out var sent)
                || !ulong.TryParse(receivedStatus.Value.ToString(), out var received))
                return new InternalStatus("status.total", null);

            // For example, 1000 sent and 536 received make 1536 bytes, shown as "1 KB".
            return new InternalStatus("status.total", StorageSize.FromBytes(sent + received).GetHighestUnitValue());
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
