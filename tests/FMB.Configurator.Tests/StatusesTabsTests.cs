/*
 * Exercises the GNSS and maintenance tabs of the status page against a CommandExecutor. The tests
 * set its outputs, IO statuses, parameters, log, dump and accelerometer data directly. The
 * constructor registers that executor and a TRACKER CurrentDevice with ResourceLocator, puts into
 * the container a ConfigurationProvider set to the tracker-1 identity, points the capture folders
 * at a per-test folder and zeroes both capture times. Notifications are collected from the
 * Messenger until Dispose unsubscribes them, along with any capture countdown subscription. Each
 * test builds its view models after this setup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading.Tasks;
using Configuration.Generator;
using FMB.Configurator.Container;
using FMB.Configurator.DeviceInternalStatuses;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Gnss;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance;
using FMB.Configurator.Models;
using UI.Core;
using UI.Core.Communication.Events.Notification;
using UI.Core.Communication.Responses.AdvancedResponses;
using UI.Core.Device;
using UI.Core.EventMessenger;
using UI.Core.Events;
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
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder and counts
        /// only its own files.
        /// </summary>
        private readonly string _folder = Path.Combine(TestEnvironment.DataFolder, Guid.NewGuid().ToString("N"));

        public StatusesTabsTests()
        {
            ResourceLocator.Register("CommandExecutor", _device);
            ResourceLocator.Register("CurrentDevice", new CurrentDevice { FmType = "TRACKER", Imei = "123456789012345" });
            var configurationProvider = new ConfigurationProvider(new StandardConfigurationSettings());
            configurationProvider.SetCurrentConfigurationByIdentity("tracker-1", new FwHwFeatures());
            DependencyFactory.Container.RegisterInstance<IConfigurationProvider>(configurationProvider);

            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), _messages.Add);
            // Log, dump and accelerometer captures all write into the per-test folder.
            SecurityTests.ProgramSettings["LogCaptureDumpDir"] = _folder;
            SecurityTests.ProgramSettings["AccCaptureDir"] = _folder;
            // A capture time of 0 lets the captures end at once; one test raises the log time to
            // see a countdown.
            SecurityTests.ProgramSettings["AccCaptureTime"] = 0;
            SecurityTests.ProgramSettings["LogCaptureTime"] = 0;
        }

        public void Dispose()
        {
            Messenger.Instance.UnSubscribe<MessageNotificationEventArgs>(GetType());
            // Also removes the countdown subscription that one test adds under this type key.
            Messenger.Instance.UnSubscribe<CaptureLogEventArgs>(GetType());
        }

        [Fact]
        public async Task MapRequestSendsValidCoordinatesOnly()
        {
            var gnss = new GnssViewModel();

            // A well-formed pair posts a Coordinates notification with the text unchanged; "0,0",
            // a lone number and null each post an Info notification instead.
            await gnss.ShowCoordinatesOnMap.ExecuteAsync("54.68, 25.27");
            await gnss.ShowCoordinatesOnMap.ExecuteAsync("0,0");
            await gnss.ShowCoordinatesOnMap.ExecuteAsync("54.68");
            await gnss.ShowCoordinatesOnMap.ExecuteAsync(null);

            Assert.Equal(new[] { NotificationType.Coordinates, NotificationType.Info, NotificationType.Info, NotificationType.Info }, _messages.Select(x => x.Type));
            Assert.Equal("54.68, 25.27", _messages[0].Message);
        }

        [Fact]
        public async Task ToggleSwitchesTheOutputInTheModelAndTheDevice()
        {
            // The executor's outputs start out matching the model: 0 ON and 1 OFF.
            _device.Outputs[0] = true;
            _device.Outputs[1] = false;
            var maintenance = new MaintenanceViewModel();
            maintenance.Model.Douts = new List<Dout> { new Dout { Id = 0, State = DoutState.ON }, new Dout { Id = 1, State = DoutState.OFF } };

            await maintenance.ToggleDoutStateAsyncCommand.ExecuteAsync(0);
            await maintenance.ToggleDoutStateAsyncCommand.ExecuteAsync(1);
            // Output 5 is in neither list, and toggling it changes nothing, as the final states
            // show.
            await maintenance.ToggleDoutStateAsyncCommand.ExecuteAsync(5);

            Assert.Equal(new[] { DoutState.OFF, DoutState.ON }, maintenance.Model.Douts.Select(x => x.State));
            // Both outputs end flipped in the model and in the executor.
            Assert.Equal(new[] { false, true }, _device.Outputs.Values);
        }

        [Fact]
        public async Task LlsTableKeepsAtLeastFourRows()
        {
            var maintenance = new MaintenanceViewModel();
            // A new maintenance model starts with four rows.
            Assert.Equal(4, maintenance.Model.LlsMeasurements.Count);

            await maintenance.AddRow.ExecuteAsync();
            await maintenance.RemoveRow.ExecuteAsync(maintenance.Model.LlsMeasurements[0]);
            Assert.Equal(4, maintenance.Model.LlsMeasurements.Count);

            maintenance.Model.LlsMeasurements[0].UserValue = 7;
            // Removing a row when only four are left still leaves four.
            await maintenance.RemoveRow.ExecuteAsync(maintenance.Model.LlsMeasurements[0]);
            Assert.Equal(4, maintenance.Model.LlsMeasurements.Count);

            maintenance.Model.LlsMeasurements[1].UserValue = 7;
            // Clearing keeps four rows and sets every user value back to 0.
            await maintenance.ClearRows.ExecuteAsync();
            Assert.Equal(4, maintenance.Model.LlsMeasurements.Count);
            Assert.All(maintenance.Model.LlsMeasurements, x => Assert.Equal(0, x.UserValue));
        }

        [Fact]
        public async Task PolynomialIsFittedFromTheRowsAndKeptWhenTheRowsFixNone()
        {
            var maintenance = new MaintenanceViewModel();
            maintenance.Model.LlsMeasurements.Clear();
            // The rows come from the cubic 5 + 0.2x − 0.0003x² + 0.0000002x³; at x = 100, for
            // example, the user value is 5 + 20 − 3 + 0.2 = 22.2.
            foreach (var device in new[] { 0.0, 100, 250, 400, 800, 1000 })
            {
                maintenance.Model.LlsMeasurements.Add(new LlsMeasurement { DeviceValue = device, UserValue = 5 + 0.2 * device - 0.0003 * device * device + 0.0000002 * device * device * device });
            }

            await maintenance.CalculateLlsPolynom.ExecuteAsync();
            // Exact data lets the fit recover each coefficient; the precision is given in decimal
            // places and grows for the smaller, higher terms.
            Assert.Equal(5, maintenance.Model.A0Coefficient, 6);
            Assert.Equal(0.2, maintenance.Model.A1Coefficient, 9);
            Assert.Equal(-0.0003, maintenance.Model.A2Coefficient, 12);
            Assert.Equal(0.0000002, maintenance.Model.A3Coefficient, 14);

            await maintenance.ClearRows.ExecuteAsync();
            // After ClearRows the rows give nothing to fit, and the earlier A0 of 5 stays.
            await maintenance.CalculateLlsPolynom.ExecuteAsync();
            Assert.Equal(5, maintenance.Model.A0Coefficient, 6);
        }

        [Fact]
        public async Task MeasurementReadsTheSelectedSensorFromTheDevice()
        {
            // Only these IO ids carry values, so a measurement reads from whichever one is
            // selected.
            _device.IoStatuses[50180] = new StatusData { ConvertedValue = 100 };
            _device.IoStatuses[50290] = new StatusData { ConvertedValue = 512.5 };
            var maintenance = new MaintenanceViewModel();
            var row = maintenance.Model.LlsMeasurements[2];

            // With no sensors listed, measuring posts only the "not selected" message.
            await maintenance.MeasureLlsCommand.ExecuteAsync(row);
            Assert.Equal("LLS sensor not selected", _messages.Single().Message);

            maintenance.UpdateLlsSensors(new List<LlsSensor> { new LlsSensor(50180, "LLS 1"), new LlsSensor(50290, "LLS 2") });
            // Index 1 selects sensor 50290, so the row takes 512.5.
            maintenance.Model.SelectedSensorIndex = 1;
            await maintenance.MeasureLlsCommand.ExecuteAsync(row);

            Assert.Equal(512.5, row.DeviceValue);
        }

        [Fact]
        public void SensorSelectionFollowsTheSensorList()
        {
            var maintenance = new MaintenanceViewModel();
            var sensors = new List<LlsSensor> { new LlsSensor(50180, "LLS 1"), new LlsSensor(50290, "LLS 2") };

            maintenance.UpdateLlsSensors(sensors);
            maintenance.Model.SelectedSensorIndex = 1;
            // A new list holding the same sensors keeps index 1.
            maintenance.UpdateLlsSensors(sensors.ToList());
            Assert.Equal(50290, maintenance.Model.SelectedSensor.Id);

            // Once the list is shorter than the selected index, the selection falls back to index
            // 0.
            maintenance.UpdateLlsSensors(sensors.Take(1).ToList());
            Assert.Equal(0, maintenance.Model.SelectedSensorIndex);
            Assert.Equal(50180, maintenance.Model.SelectedSensor.Id);

            // Index -1 selects no sensor.
            maintenance.Model.SelectedSensorIndex = -1;
            Assert.Null(maintenance.Model.SelectedSensor);
        }

        [Fact]
        public async Task LogCaptureZipsTheLogWithTheConfiguration()
        {
            _device.DeviceLog = "log line";
            // Parameter 1000 appears in the archived configuration as "1000:5", after the version,
            // hardware and spec id fields.
            _device.Parameters[1000] = "5";
            var maintenance = new MaintenanceViewModel();

            await maintenance.CaptureLogCommand.ExecuteAsync();

            Assert.True(maintenance.Model.ShowLogOpen);
            Assert.Equal(_folder, maintenance.Model.LogCaptureDir);
            // The archive name joins Log, the device type and the IMEI, followed by a timestamp
            // that the wildcard matches; no working folder is left beside it.
            var zip = Assert.Single(Directory.GetFiles(_folder, "Log_TRACKER_123456789012345_*.zip"));
            Assert.Empty(Directory.GetDirectories(_folder));
            using (var archive = ZipFile.OpenRead(zip))
            {
                Assert.Equal("log line", new StreamReader(archive.Entries.Single(x => x.Name.EndsWith(".log")).Open()).ReadToEnd());
                Assert.Equal("Version:1.0.0;HwVersion:TRACKER;SpecId:2;1000:5", new StreamReader(archive.Entries.Single(x => x.Name.EndsWith(".cfg")).Open()).ReadToEnd());
            }
        }

        /// <summary>
        /// The main window shows the capture running with its countdown; its Stop ends the
        /// capture without an archive.
        /// </summary>
        [Fact]
        public async Task LogCaptureStoppedFromTheNotificationLeavesNoArchive()
        {
            _device.DeviceLog = "log line";
            // A log time of 1 gives a countdown of about 60 seconds, so the capture is still
            // running when Stop is pressed.
            SecurityTests.ProgramSettings["LogCaptureTime"] = 1;
            var mainWindow = new MainWindowViewModel();
            var maintenance = new MaintenanceViewModel();

            // Not awaited yet, so the main window can be checked in the middle of the capture.
            var capture = maintenance.CaptureLogCommand.ExecuteAsync();
            Assert.Equal("Capturing the log", mainWindow.CommandExecution.Message);
            // The range allows one second to pass before the read.
            Assert.InRange(mainWindow.SecondsLeft.Value, 59, 60);
            mainWindow.StopCommand.Execute(null);
            await capture;

            Assert.False(maintenance.Model.ShowLogOpen);
            Assert.Empty(Directory.GetFiles(_folder));
            Assert.Null(mainWindow.CommandExecution);
            Assert.Equal("The capture was stopped.", mainWindow.Notification.Message);
        }

        [Fact]
        public async Task FailedCapturesAreReportedAndLeaveNoArchive()
        {
            // The executor has no log, dump or accelerometer data, so each capture fails and posts
            // its own message in turn.
            var maintenance = new MaintenanceViewModel();

            await maintenance.CaptureLogCommand.ExecuteAsync();
            await maintenance.CaptureDumpCommand.ExecuteAsync();
            await maintenance.CaptureAccCommand.ExecuteAsync();

            Assert.False(maintenance.Model.ShowLogOpen);
            Assert.False(maintenance.Model.ShowDumpOpen);
            Assert.False(maintenance.Model.ShowAccOpen);
            Assert.Equal(new[] { "The device sent no log.", "The device sent no dump.", "Failed to save accelerometer data" }, _messages.Select(x => x.Message));
            Assert.Empty(Directory.GetFiles(_folder));
        }

        /// <summary>
        /// An archive of the capture's name already lies in the folder, so the capture throws; its
        /// countdown ends all the same.
        /// </summary>
        [Fact]
        public async Task LogCaptureThatThrowsEndsItsCountdown()
        {
            _device.DeviceLog = "log line";
            Directory.CreateDirectory(_folder);
            // Archives are written for each second from one before now to nine after, so the
            // timestamped name the capture picks already exists.
            for (var second = -1; second < 10; second++)
            {
                File.WriteAllText(Path.Combine(_folder, $"Log_TRACKER_123456789012345_{DateTime.Now.AddSeconds(second):yyyy-MM-dd_HH-mm-ss}.zip"), "");
            }
            var countdowns = 0;
            Messenger.Instance.Subscribe<CaptureLogEventArgs>(GetType(), x => countdowns++);

            // The existing file makes saving throw IOException, which leaves the command.
            await Assert.ThrowsAsync<IOException>(() => new MaintenanceViewModel().CaptureLogCommand.ExecuteAsync());
            // Events are counted across two 300 ms windows; a countdown still ticking after the
            // throw would raise the count in the second window.
            await Task.Delay(300);
            var sent = countdowns;
            await Task.Delay(300);

            Assert.Equal(sent, countdowns);
        }

        [Fact]
        public async Task DumpCaptureZipsTheDumpWithTheConfiguration()
        {
            _device.Dump = new byte[] { 1, 2, 3 };
            var maintenance = new MaintenanceViewModel();

            await maintenance.CaptureDumpCommand.ExecuteAsync();

            Assert.True(maintenance.Model.ShowDumpOpen);
            var zip = Assert.Single(Directory.GetFiles(_folder, "Dump_TRACKER_123456789012345_*.zip"));
            Assert.Empty(Directory.GetDirectories(_folder));
            using (var archive = ZipFile.OpenRead(zip))
            {
                // Apart from the configuration, the archive holds only dump.bin.
                Assert.Equal(new[] { "dump.bin" }, archive.Entries.Select(x => x.Name).Where(x => !x.EndsWith(".cfg")));
            }
        }

        [Fact]
        public async Task AccelerometerCaptureStartsStopsAndUploads()
        {
            // The data is written unchanged to accelerometer.csv in the capture folder, and the
            // executor's capture flag ends false.
            _device.AccData = "1;2;3";
            var maintenance = new MaintenanceViewModel();

            await maintenance.CaptureAccCommand.ExecuteAsync();

            Assert.True(maintenance.Model.ShowAccOpen);
            Assert.False(_device.AccCaptureRunning);
            Assert.Equal("1;2;3", File.ReadAllText(Path.Combine(_folder, "accelerometer.csv")));
        }
    }
}
