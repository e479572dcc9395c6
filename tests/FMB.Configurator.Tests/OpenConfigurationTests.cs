/*
 * Opens configuration files through the IOpenConfiguration of the container that StartTests.Start
 * sets up. It then checks the device's state, the provider's current configuration and any
 * notifications. Each test instance writes into its own folder: SaveConfig serialises a .config
 * file with a chosen version and spec id, and SaveCfg has a CommandExecutor store a .cfg file for
 * the provider's only configuration. Both files carry parameters 7001 and 7002, which
 * AssertOpenedOffline reads back through a Dallas page. Each failure is expected to give one
 * notification and leave ConfigurationType at None.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Container;
using FMB.Configurator.Dallas;
using FMB.Configurator.Startup;
using FMB.Portation;
using UI.Core;
using UI.Core.Communication.Events.Notification;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.EventMessenger;
using UI.Core.Factory.Controls;
using Unity;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// Opening configuration files through the container the start sets up, with the provider
    /// reading the shipped configuration files.
    /// </summary>
    [Collection("Global state")]
    public class OpenConfigurationTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each test instance keeps each test's files apart; the "N" format drops
        /// the hyphens.
        /// </summary>
        private readonly string _folder = Path.Combine(TestEnvironment.DataFolder, Guid.NewGuid().ToString("N"));
        private readonly List<MessageNotificationEventArgs> _messages = new List<MessageNotificationEventArgs>();
        private readonly CurrentDevice _device = new CurrentDevice();
        private readonly IConfigurationProvider _provider;
        private readonly IOpenConfiguration _openConfiguration;

        public OpenConfigurationTests()
        {
            Directory.CreateDirectory(_folder);
            StartTests.Start();
            _provider = DependencyFactory.Container.Resolve<IConfigurationProvider>();
            _openConfiguration = DependencyFactory.Container.Resolve<IOpenConfiguration>();
            // Dispose removes this handler through the same type key.
            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), _messages.Add);
        }

        public void Dispose()
        {
            Messenger.Instance.UnSubscribe<MessageNotificationEventArgs>(GetType());
        }

        private string SaveConfig(string version, int specId)
        {
            var path = Path.Combine(_folder, "device.config");
            // UnknownVersionIsRefused and the spec id theory vary the version and spec id of this
            // header to test which files open.
            var configuration = new ConfigurationPortation { Version = version, HwVersion = "TRACKER", SpecId = specId, FmType = "TRACKER" };
            configuration.Parameters.Add(new ConfigurationParameter { Id = 7001, Value = "28FF01" });
            configuration.Parameters.Add(new ConfigurationParameter { Id = 7002, Value = "-20" });
            FileStore.Instance.XmlSerialize(configuration, path, false);
            return path;
        }

        /// <summary>
        /// The device stand-in stores the configuration the provider gives, with its parameters.
        /// </summary>
        private string SaveCfg(string fileName)
        {
            var path = Path.Combine(_folder, fileName);
            // Single requires the provider to list exactly one configuration version.
            _provider.SetCurrentConfigurationByIdentity(_provider.ExistingConfigurationVersions.Single().Identity, new FwHwFeatures());
            var commandExecutor = new CommandExecutor();
            commandExecutor.Parameters[7001] = "28FF01";
            commandExecutor.Parameters[7002] = "-20";
            // The asynchronous store is waited on, so the file exists before the path is returned.
            commandExecutor.OnStoreConfigurationToFileAsyncCommand(_provider.Provide(), path, CancellationToken.None).Wait();
            return path;
        }

        /// <summary>
        /// The page built for the opened configuration shows the file's values.
        /// </summary>
        private void AssertOpenedOffline()
        {
            Assert.Empty(_messages);
            Assert.Equal(ConfigurationType.Offline, _device.ConfigurationType);
            var dallas = new DallasViewModel();
            dallas.CreateControls(_provider.Provide().Value.GeneratedViewsList.OfType<DallasConfiguration>().Single());
            Assert.Equal("28FF01", dallas.Model.Controls.FindControl(7001).GetModelValue());
            // 7001 comes back as the string it was written as, and 7002 comes back as the integer
            // -20.
            Assert.Equal(-20, dallas.Model.Controls.FindControl(7002).GetModelValue());
        }

        [Fact]
        public void CfgFileOpensOfflineWithItsValues()
        {
            _openConfiguration.OpenConfigurationFile(SaveCfg("device.cfg"), _device);

            AssertOpenedOffline();
        }

        [Fact]
        public void ConfigFileOpensOfflineWithItsValues()
        {
            _openConfiguration.OpenConfigurationFile(SaveConfig("1.0.0", 2), _device);

            AssertOpenedOffline();
            // FmType is checked only for the .config file, whose header sets it.
            Assert.Equal("TRACKER", _device.FmType);
        }

        [Fact]
        public void UnknownVersionIsRefused()
        {
            _openConfiguration.OpenConfigurationFile(SaveConfig("9.9.9", 2), _device);

            Assert.Equal("Failed to load selected configuration file, because 9.9.9 version is not supported.", Assert.Single(_messages).Message);
            Assert.Equal(ConfigurationType.None, _device.ConfigurationType);
            // Refusing the file also leaves Provide() returning a failure.
            Assert.True(_provider.Provide().IsFailure);
        }

        [Theory]
        [InlineData(0, true)]
        [InlineData(1, true)]
        [InlineData(3, false)]
        public void SpecIdsZeroAndOneMatchAnySpec(int specId, bool opens)
        {
            _openConfiguration.OpenConfigurationFile(SaveConfig("1.0.0", specId), _device);

            Assert.Equal(opens ? ConfigurationType.Offline : ConfigurationType.None, _device.ConfigurationType);
            // A spec id of 0 or 1 opens the spec 2 configuration; 3 does not, and it is reported
            // once.
            Assert.Equal(opens ? 0 : 1, _messages.Count);
        }

        [Fact]
        public void UnreadableFileIsReportedAndNothingOpens()
        {
            var path = Path.Combine(_folder, "missing.cfg");

            _openConfiguration.OpenConfigurationFile(path, _device);

            // The file is never created, so reading it fails, and the message begins with its
            // path.
            Assert.StartsWith($"Failed to read {path}", Assert.Single(_messages).Message);
            Assert.Equal(ConfigurationType.None, _device.ConfigurationType);
        }
    }
}
