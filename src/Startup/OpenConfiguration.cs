/*
 * Opens a saved configuration file offline for the current device. OpenConfigurationFile
 * deserializes the file into a ConfigurationPortation. LoadConfiguration then looks up a known
 * configuration version that fits it and makes that the current configuration. It initializes the
 * device offline and copies the file's values into PropertyVault. Failed results are sent to
 * Messenger as failure notifications.
 */
using System;
using System.Linq;
using System.Reflection;
using Configuration.Generator;
using Configuration.Generator.Spec;
using FMB.Portation;
using UI.Core;
using UI.Core.Communication.Events.Notification;
using UI.Core.Device;
using UI.Core.EventMessenger;
using UI.Core.Factory;
using UI.Core.Helpers.Extensions;

namespace FMB.Configurator.Startup
{
    public class OpenConfiguration : IOpenConfiguration
    {
        private readonly IConfigurationProvider _configurationProvider;
        private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        public OpenConfiguration(IConfigurationProvider configurationProvider)
        {
            _configurationProvider = configurationProvider;
        }

        public void OpenConfigurationFile(string filePath,CurrentDevice currentDevice)
        {
            // The text after the last dot picks the format and is compared case-sensitively.
            // "a.b.config" gives "config" and XML deserialization, while "x.cfg" or "X.CONFIG" go
            // to the semicolon-separated reader. A path with no dot is compared whole, because
            // LastIndexOf returns -1 and +1 makes 0.
            var result =
                filePath.Substring(filePath.LastIndexOf('.') + 1).Equals("config", StringComparison.Ordinal)
                    ? FileStore.Instance.XmlDeserialize<ConfigurationPortation>(filePath, true)
                    : FileStore.Instance.SemiColonSeparatedDeserialize(filePath, true);


            if (result.IsSuccess)
            {
                LoadConfiguration(currentDevice, result.Value);
            }
            else
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
            }
        }

        private void LoadConfiguration(CurrentDevice currentDevice, ConfigurationPortation configurationPortation)
        {
            // A known version must match the file's hardware header and software version. Spec ids
            // 0 and 1 accept any entry. Any other id must equal the entry's Key spec id, so an
            // entry with a null Key is skipped. The first entry that fits is used.
            var existingConfigurationVersion = _configurationProvider.ExistingConfigurationVersions
                .Where(cfg => cfg.HardwareVersion.Header == configurationPortation.HwVersion)
                .Where(cfg => configurationPortation.SpecId == 1 || configurationPortation.SpecId == 0 || cfg.Key?.SpecId == configurationPortation.SpecId)
                .FirstOrDefault(cfg => cfg.SoftwareVersion.IsEqual(configurationPortation.Version));

            if (existingConfigurationVersion != null)
            {
                var result =
                    _configurationProvider.SetCurrentConfigurationByIdentity(existingConfigurationVersion.Identity,
                        currentDevice.FwHwFeatures);
                if (result.IsSuccess)
                {
                    // The offline description is built from the file's own values, not from the
                    // matched entry.
                    var cfg = new ExistingConfigurationVersion
                    {
                        SoftwareVersion = configurationPortation.Version,
                        FmType = configurationPortation.FmType,
                        HardwareVersion =
                            new HardwareVersion(configurationPortation.HwVersion),
                        Key = new SimpleKey(configurationPortation.SpecId)
                    };
                    currentDevice.InitializeOffline(cfg);
                    currentDevice.SetConfigurationTypeOffline();
                    // Property values are applied only after the device has been switched to the
                    // matched configuration.
                    PropertyVault.Default.SetProperties(configurationPortation);
                    return;
                }

                Log.Error($"Failed to open configuration. {result.Error}");
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
            }
            else
            {
                Log.Error($"Failed to open configuration. {configurationPortation.Version}, Spec Id = {configurationPortation.SpecId} software version does not exist.");
                Messenger.Instance.Send(
                    MessageNotificationEventArgs.Failure(
                        $"Failed to load selected configuration file, because {configurationPortation.Version} version is not supported."));
            }
        }
    }
}
