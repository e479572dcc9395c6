/*
 * Builds the SD storage entry from three multi-binding inputs in fixed order: a presence flag, the
 * free size and the total size, as InternalStatus objects holding byte counts. A null input or a
 * non-InternalStatus flag gives UnsetValue, and a null flag value gives a null entry. A flag of 0
 * or missing sizes show "Not present"; otherwise used and total space are shown in whole
 * megabytes.
 */
using FMB.Configurator.Converters.Helpers;
using FMB.Configurator.DeviceInternalStatuses;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.Converters.DeviceStatusConverters
{
    public class SdStorageConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || (values.Length != 3))
                return DependencyProperty.UnsetValue;

            if (values[0] == null || values[1] == null || values[2] == null)
                return DependencyProperty.UnsetValue;

            if (!(values[0] is InternalStatus existStatus))
                return DependencyProperty.UnsetValue;

            if (existStatus.Value == null)
                return new InternalStatus("status.sd_storage", null);

            byte exists;
            // A flag whose text does not parse as a byte, such as "yes", counts as present rather
            // than absent.
            if (byte.TryParse(existStatus.Value.ToString(), out exists) && exists == 0)
                return new InternalStatus("status.sd_storage", LanguageDictionary.Current.Translate("status.not_present", null, "Not present"));

            if (!(values[2] is InternalStatus totalSizeStatus) || !(values[1] is InternalStatus freeSizeStatus))
                return new InternalStatus("status.sd_storage", LanguageDictionary.Current.Translate("status.not_present", null, "Not present"));

            if (totalSizeStatus.Value == null || freeSizeStatus.Value == null)
                return new InternalStatus("status.sd_storage", LanguageDictionary.Current.Translate("status.not_present", null, "Not present"));

            // Unlike the TryParse checks above, ulong.Parse throws when a size's text is not a
            // non-negative integer.
            ulong total = ulong.Parse(totalSizeStatus.Value.ToString());
            ulong free = ulong.Parse(freeSizeStatus.Value.ToString());
            // When free exceeds total, subtracting would wrap around as an unsigned value, so only
            // the free size is shown, in the unit GetHighestUnitValue picks.
            if (total < free)
                return new InternalStatus("status.sd_storage_free", StorageSize.FromBytes(free).GetHighestUnitValue(false));

            ulong used = total - free;

            // Each size is floored on its own, so fractions of a megabyte are dropped rather than
            // rounded, and the format uses the current culture.
            return new InternalStatus("status.sd_storage_used_total", string.Format("{0} / {1} MB", Math.Floor(StorageSize.FromBytes(used).MegaBytes), Math.Floor(StorageSize.FromBytes(total).MegaBytes)));
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
