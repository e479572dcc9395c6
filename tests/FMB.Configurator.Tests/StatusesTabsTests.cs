using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Configuration.Generator;
using FMB.Configurator.Container;
using FMB.Configurator.DeviceInternalStatuses;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Gnss;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance;
using UI.Core;
using UI.Core.Communication.Events.Notification;
using UI.Core.Communication.Responses.AdvancedResponses;
using UI.Core.Device;
using UI.Core.EventMessenger;
using UI.Core.Helpers.Enums;
using Unity;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// The tabs of the Status page that load here, against the device stand-in.
    /// </summary>
    [Collection("Global state")]
    public class StatusesTabsTests : IDisposable
    {
        private readonly CommandExecutor _device = new CommandExecutor();
        private readonly List<MessageNotificationEventArgs> _messages = new List<MessageNotificationEventArgs>();
        private readonly string _folder = Path.Combine(TestEnvironment.DataFolder, Guid.NewGuid().ToString("N"));

        public StatusesTabsTests()
        {
            ResourceLocator.Register("CommandExecutor", _device);
            ResourceLocator.Register("CurrentDevice", new CurrentDevice { FmType = "TRACKER", Imei = "123456789012345" });
            var configurationProvider = new ConfigurationProvider(new StandardConfigurationSettings());
            configurationProvider.SetCurrentConfigurationByIdentity("tracker-1", new FwHwFeatures());
            DependencyFactory.Container.RegisterInstance<IConfigurationProvider>(configurationProvider);

            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), _messages.Add);
            SecurityTests.ProgramSettings["LogCaptureDumpDir"] = _folder;
            SecurityTests.ProgramSettings["AccCaptureDir"] = _folder;
            SecurityTests.ProgramSettings["AccCaptureTime"] = 0;
        }

        public void Dispose()
        {
            Messenger.Instance.UnSubscribe<MessageNotificationEventArgs>(GetType());
        }

        [Fact]
        public void MapRequestSendsValidCoordinatesOnly()
        {
            var gnss = new GnssViewModel();

            gnss.ShowCoordinatesOnMap.ExecuteAsync("54.68, 25.27").Wait();
            gnss.ShowCoordinatesOnMap.ExecuteAsync("0,0").Wait();
            gnss.ShowCoordinatesOnMap.ExecuteAsync("54.68").Wait();
            gnss.ShowCoordinatesOnMap.ExecuteAsync(null).Wait();

            Assert.Equal(new[] { NotificationType.Coordinates, NotificationType.Info, NotificationType.Info, NotificationType.Info }, _messages.Select(x => x.Type));
            Assert.Equal("54.68, 25.27", _messages[0].Message);
        }

        [Fact]
        public void ToggleSwitchesTheOutputInTheModelAndTheDevice()
        {
            _device.Outputs[0] = true;
            _device.Outputs[1] = false;
            var maintenance = new MaintenanceViewModel();
            maintenance.Model.Douts = new List<Dout> { new Dout { Id = 0, State = DoutState.ON }, new Dout { Id = 1, State = DoutState.OFF } };

            maintenance.ToggleDoutStateAsyncCommand.ExecuteAsync(0).Wait();
            maintenance.ToggleDoutStateAsyncCommand.ExecuteAsync(1).Wait();
            maintenance.ToggleDoutStateAsyncCommand.ExecuteAsync(5).Wait();

            Assert.Equal(new[] { DoutState.OFF, DoutState.ON }, maintenance.Model.Douts.Select(x => x.State));
            Assert.Equal(new[] { false, true }, _device.Outputs.Values);
        }

        [Fact]
        public void LlsTableKeepsAtLeastFourRows()
        {
            var maintenance = new MaintenanceViewModel();
            Assert.Equal(4, maintenance.Model.LlsMeasurements.Count);

            maintenance.AddRow.ExecuteAsync().Wait();
            maintenance.RemoveRow.ExecuteAsync(maintenance.Model.LlsMeasurements[0]).Wait();
            Assert.Equal(4, maintenance.Model.LlsMeasurements.Count);

            maintenance.Model.LlsMeasurements[0].UserValue = 7;
            maintenance.RemoveRow.ExecuteAsync(maintenance.Model.LlsMeasurements[0]).Wait();
            Assert.Equal(4, maintenance.Model.LlsMeasurements.Count);

            maintenance.Model.LlsMeasurements[1].UserValue = 7;
            maintenance.ClearRows.ExecuteAsync().Wait();
            Assert.Equal(4, maintenance.Model.LlsMeasurements.Count);
            Assert.All(maintenance.Model.LlsMeasurements, x => Assert.Equal(0, x.UserValue));
        }

        [Fact]
        public void PolynomialIsFittedFromTheRowsAndKeptWhenTheRowsFixNone()
        {
            var maintenance = new MaintenanceViewModel();
            maintenance.Model.LlsMeasurements.Clear();
            foreach (var device in new[] { 0.0, 100, 250, 400, 800, 1000 })
            {
                maintenance.Model.LlsMeasurements.Add(new LlsMeasurement { DeviceValue = device, UserValue = 5 + 0.2 * device - 0.0003 * device * device + 0.0000002 * device * device * device });
            }

            maintenance.CalculateLlsPolynom.ExecuteAsync().Wait();
            Assert.Equal(5, maintenance.Model.A0Coefficient, 6);
            Assert.Equal(0.2, maintenance.Model.A1Coefficient, 9);
            Assert.Equal(-0.0003, maintenance.Model.A2Coefficient, 12);
            Assert.Equal(0.0000002, maintenance.Model.A3Coefficient, 14);

            maintenance.ClearRows.ExecuteAsync().Wait();
            maintenance.CalculateLlsPolynom.ExecuteAsync().Wait();
            Assert.Equal(5, maintenance.Model.A0Coefficient, 6);
        }

        [Fact]
        public void MeasurementReadsTheSelectedSensorFromTheDevice()
        {
            _device.IoStatuses[50180] = new StatusData { ConvertedValue = 100 };
            _device.IoStatuses[50290] = new StatusData { ConvertedValue = 512.5 };
            var maintenance = new MaintenanceViewModel();
            var row = maintenance.Model.LlsMeasurements[2];

            maintenance.MeasureLlsCommand.ExecuteAsync(row).Wait();
            Assert.Equal("LLS sensor not selected", _messages.Single().Message);

            maintenance.UpdateLlsSensors(new List<LlsSensor> { new LlsSensor(50180, "LLS 1"), new LlsSensor(50290, "LLS 2") });
            maintenance.Model.SelectedSensorIndex = 1;
            maintenance.MeasureLlsCommand.ExecuteAsync(row).Wait();

            Assert.Equal(512.5, row.DeviceValue);
        }

        [Fact]
        public void SensorSelectionFollowsTheSensorList()
        {
            var maintenance = new MaintenanceViewModel();
            var sensors = new List<LlsSensor> { new LlsSensor(50180, "LLS 1"), new LlsSensor(50290, "LLS 2") };

            maintenance.UpdateLlsSensors(sensors);
            maintenance.Model.SelectedSensorIndex = 1;
            maintenance.UpdateLlsSensors(sensors.ToList());
            Assert.Equal(50290, maintenance.Model.SelectedSensor.Id);

            maintenance.UpdateLlsSensors(sensors.Take(1).ToList());
            Assert.Equal(0, maintenance.Model.SelectedSensorIndex);
            Assert.Equal(50180, maintenance.Model.SelectedSensor.Id);

            maintenance.Model.SelectedSensorIndex = -1;
            Assert.Null(maintenance.Model.SelectedSensor);
        }

        [Fact]
        public void LogCaptureZipsTheLogWithTheConfiguration()
        {
            _device.DeviceLog = "log line";
            _device.Parameters[1000] = "5";
            var maintenance = new MaintenanceViewModel();

            maintenance.CaptureLogCommand.ExecuteAsync().Wait();

            Assert.True(maintenance.Model.ShowLogOpen);
            Assert.Equal(_folder, maintenance.Model.LogCaptureDir);
            var zip = Assert.Single(Directory.GetFiles(_folder, "Log_TRACKER_123456789012345_*.zip"));
            Assert.Empty(Directory.GetDirectories(_folder));
            using (var archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal("log line", new StreamReader(archive.Entries.Single(x => x.Name.EndsWith(".log")).Open()).ReadToEnd());
                Assert.Equal("Version:1.0.0;HwVersion:TRACKER;SpecId:2;1000:5", new StreamReader(archive.Entries.Single(x => x.Name.EndsWith(".cfg")).Open()).ReadToEnd());
            }
        }

        [Fact]
        public void FailedCapturesAreReportedAndLeaveNoArchive()
        {
            var maintenance = new MaintenanceViewModel();

            maintenance.CaptureLogCommand.ExecuteAsync().Wait();
            maintenance.CaptureDumpCommand.ExecuteAsync().Wait();
            maintenance.CaptureAccCommand.ExecuteAsync().Wait();

            Assert.False(maintenance.Model.ShowLogOpen);
            Assert.False(maintenance.Model.ShowDumpOpen);
            Assert.False(maintenance.Model.ShowAccOpen);
            Assert.Equal(new[] { "The device sent no log.", "The device sent no dump.", "Failed to save accelerometer data" }, _messages.Select(x => x.Message));
            Assert.Empty(Directory.GetFiles(_folder));
        }

        [Fact]
        public void DumpCaptureZipsTheDumpWithTheConfiguration()
        {
            _device.Dump = new byte[] { 1, 2, 3 };
            var maintenance = new MaintenanceViewModel();

            maintenance.CaptureDumpCommand.ExecuteAsync().Wait();

            Assert.True(maintenance.Model.ShowDumpOpen);
            var zip = Assert.Single(Directory.GetFiles(_folder, "Dump_TRACKER_123456789012345_*.zip"));
            Assert.Empty(Directory.GetDirectories(_folder));
            using (var archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal(new[] { "dump.bin" }, archive.Entries.Select(x => x.Name).Where(x => !x.EndsWith(".cfg")));
            }
        }

        [Fact]
        public void AccelerometerCaptureStartsStopsAndUploads()
        {
            _device.AccData = "1;2;3";
            var maintenance = new MaintenanceViewModel();

            maintenance.CaptureAccCommand.ExecuteAsync().Wait();

            Assert.True(maintenance.Model.ShowAccOpen);
            Assert.False(_device.AccCaptureRunning);
            Assert.Equal("1;2;3", File.ReadAllText(Path.Combine(_folder, "accelerometer.csv")));
        }
    }
}
