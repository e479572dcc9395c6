/*
 * Maps a bound HardwareVersion to a device image path. It prefers the alias, then the version,
 * turns colons into underscores and falls back to Unknown.png.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using Configuration.Generator;

namespace FMB.Configurator.Converters
{
    /// <summary>
    /// Converter for hardware version.
    /// </summary>
    public class DeviceVersionToImagePathConverter : IValueConverter
    {
        /// <summary>
        /// Converts hardware version to an image path.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The second part starts with a slash, so Path.Combine returns it alone and the base
            // directory is dropped; every result begins with "/Brand;component/Devices/".
            var pathDevicesRoot = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "/Brand;component/Devices/");

            if (!(value is HardwareVersion version))
            {
                return Path.Combine(pathDevicesRoot, "Unknown.png");
            }

            if (!(version.Alias is null))
            {
                // Alias wins over Version when both are set, e.g. alias "A:1" gives "A_1.png".
                string path = version.Alias.Replace(":", "_") + ".png";
                return Path.Combine(pathDevicesRoot, path);
            }

            if (version.Version is null)
            {
                return Path.Combine(pathDevicesRoot, "Unknown.png");
            }

            string versionString = version.Version.Replace(":", "_") + ".png";

            return Path.Combine(pathDevicesRoot, versionString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
