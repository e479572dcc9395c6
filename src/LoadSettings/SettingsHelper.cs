/*
 * Registers, writes and reads two per-device user settings at runtime: a load type stored as an
 * int and a file path stored as a string. Each key is built from the version, hardware version and
 * spec id, so every combination keeps its own values. InitializeLoadSettings must run for a
 * combination before UpdateLoadType or UpdateLoadFilePath, because the settings indexer only knows
 * registered names. The two getters swallow any failure and return NotSet or null instead.
 */
using System;
using System.Configuration;
using UI.Core.EventMessenger;

namespace FMB.Configurator.LoadSettings
{
    public class SettingsHelper
    {
        /// <summary>
        /// Setting name constructor
        /// </summary>
        private static string GetLoadConfigurationSettingName(string version, string hardwareVersion, int specId)
        {
            // For version "A", hardware version "B" and spec id 3 this yields "A-B-3-ReloadType".
            return string.Format("{0}-{1}-{2}-ReloadType", version, hardwareVersion, specId);
        }
        /// <summary>
        /// Setting name constructor
        /// </summary>
        private static string GetLoadConfigurationFilePathSettingName(string version, string hardwareVersion, int specId)
        {
            // Uses the same pattern with a "ReloadFilePath" suffix, so the two keys for one
            // combination differ only in the last part.
            return string.Format("{0}-{1}-{2}-ReloadFilePath", version, hardwareVersion, specId);
        }

        /// <summary>
        /// Both properties use the LocalFileSettingsProvider and carry UserScopedSettingAttribute,
        /// so their values are saved per user. Until a value is saved, the load type reads as
        /// LoadFromDevice and the path reads as an empty string.
        /// </summary>
        public static void InitializeLoadSettings(string version, string hardwareVersion, int specId)
        {
            // add setting
            var property = new SettingsProperty(GetLoadConfigurationSettingName(version, hardwareVersion, specId))
            {
                DefaultValue = (int)LoadType.LoadFromDevice,
                IsReadOnly = false,
                PropertyType = typeof(int),
                Provider = FMB.Configurator.Properties.Settings.Default.Providers["LocalFileSettingsProvider"]
            };
            //add extra meey setting property
            property.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());
            //add setting to properties
            FMB.Configurator.Properties.Settings.Default.Properties.Add(property);

            // add setting of path
            var pathProperty = new SettingsProperty(GetLoadConfigurationFilePathSettingName(version, hardwareVersion, specId))
            {
                DefaultValue = string.Empty,
                IsReadOnly = false,
                PropertyType = typeof(string),
                Provider = FMB.Configurator.Properties.Settings.Default.Providers["LocalFileSettingsProvider"]
            };
            //add extra meey setting property
            pathProperty.Attributes.Add(typeof(UserScopedSettingAttribute), new UserScopedSettingAttribute());
            //add setting to properties
            FMB.Configurator.Properties.Settings.Default.Properties.Add(pathProperty);

            // Reloading after the properties are added makes the settings object pick up any
            // stored values for the new keys.
            FMB.Configurator.Properties.Settings.Default.Reload();
            // When UpgradeRequired is set, values from an earlier installation are copied over.
            // The flag is then cleared and saved so the upgrade runs once, and the settings are
            // reloaded.
            if (FMB.Configurator.Properties.Settings.Default.UpgradeRequired)
            {
                FMB.Configurator.Properties.Settings.Default.Upgrade();
                FMB.Configurator.Properties.Settings.Default.UpgradeRequired = false;
                FMB.Configurator.Properties.Settings.Default.Save();
                FMB.Configurator.Properties.Settings.Default.Reload();
            }
        }
        public static void UpdateLoadType(string version, string hardwareVersion, int specId, int loadDefaultConfigurationState)
        {
            // Each write is saved at once, so the value survives a restart. The key must already
            // be registered by InitializeLoadSettings.
            FMB.Configurator.Properties.Settings.Default[GetLoadConfigurationSettingName(version, hardwareVersion, specId)] = loadDefaultConfigurationState;
            FMB.Configurator.Properties.Settings.Default.Save();
        }
        public static void UpdateLoadFilePath(string version, string hardwareVersion, int specId, string reloadFilePath)
        {
            FMB.Configurator.Properties.Settings.Default[GetLoadConfigurationFilePathSettingName(version, hardwareVersion, specId)] = reloadFilePath;
            FMB.Configurator.Properties.Settings.Default.Save();
        }
        public static LoadType GetLoadType(string version, string hardwareVersion, int specId)
        {
            try
            {
                // An unregistered key makes the indexer throw, which the catch below turns into
                // NotSet. A stored value may come back as an int or as text, so both forms are
                // handled.
                var value = FMB.Configurator.Properties.Settings.Default[GetLoadConfigurationSettingName(version, hardwareVersion, specId)];
                if (value == null)
                {
                    return LoadType.NotSet;
                }

                if (value is int)
                {
                    return (LoadType)value;
                }

                int asInt;
                // Text that is not numeric falls through to NotSet. Any int, even one with no
                // named LoadType member, is cast unchanged.
                if (Int32.TryParse(value.ToString(), out asInt))
                {
                    return (LoadType)asInt;
                }
            }
            catch (Exception)
            {
            }
            return LoadType.NotSet;
        }
        public static string GetLoadFileName(string version, string hardwareVersion, int specId)
        {
            try
            {
                // Returns null if the key is missing or its value is null, and the empty default
                // if no path has been saved.
                return FMB.Configurator.Properties.Settings.Default[GetLoadConfigurationFilePathSettingName(version, hardwareVersion, specId)]?.ToString();
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
