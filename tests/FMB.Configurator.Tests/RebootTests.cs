/*
 * Tests the device reboot and the reading of records against a CommandExecutor tied to the test's
 * CurrentDevice, with both registered in ResourceLocator before each test. Reboot states raised
 * through OnReboot and messenger notifications are collected into lists, and the tests check these
 * lists. The record tests drive MainWindowViewModel's ReadRecordsCommand and follow the percentage
 * the records model reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FMB.Configurator.Models;
using FMB.Configurator.Reboot;
using Teltonika.WPF.Base.Tools;
using UI.Core;
using UI.Core.Communication.Events.Notification;
using UI.Core.Device;
using UI.Core.EventMessenger;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// The reboot and the record reading against the device stand-in. The reboot waits fifteen
    /// seconds before it reconnects; the tests stop at the wait.
    /// </summary>
    [Collection("Global state")]
    public class RebootTests : IDisposable
    {
        private readonly List<MessageNotificationEventArgs> _messages = new List<MessageNotificationEventArgs>();
        private readonly List<DeviceRebootState> _rebootStates = new List<DeviceRebootState>();
        private readonly CurrentDevice _device = new CurrentDevice();
        private readonly CommandExecutor _commandExecutor;

        public RebootTests()
        {
            // The executor gets the same CurrentDevice that is registered, so its connect and
            // disconnect show on that device's Connected.
            _commandExecutor = new CommandExecutor { CurrentDevice = _device };
            ResourceLocator.Register("CurrentDevice", _device);
            ResourceLocator.Register("CommandExecutor", _commandExecutor);
            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), _messages.Add);
        }

        public void Dispose()
        {
            Messenger.Instance.UnSubscribe<MessageNotificationEventArgs>(GetType());
        }

        private void Reboot()
        {
            var reboot = new RebootViewModel();
            // The handler is attached before OnChangedInit because that call starts the reboot. A
            // failure is raised during it, as FailedRebootIsReported shows.
            reboot.OnReboot += (sender, args) => _rebootStates.Add(args.State);
            reboot.OnChangedInit();
        }

        [Fact]
        public async Task RebootRebootsAndDisconnectsThenWaits()
        {
            // Connects first; without a connection the reboot fails, as the next test shows.
            await _commandExecutor.OnConnectAsyncCommand(CancellationToken.None, false);

            Reboot();

            Assert.Equal(1, _commandExecutor.Reboots);
            Assert.False(_commandExecutor.Connected);
            Assert.False(_device.Connected);
            // No state or message yet, because the reboot has disconnected and is now waiting.
            Assert.Empty(_rebootStates);
            Assert.Empty(_messages);
        }

        [Fact]
        public void FailedRebootIsReported()
        {
            Reboot();

            Assert.Equal("Failed to reboot, please try again.", Assert.Single(_messages).Message);
            Assert.Equal(DeviceRebootState.Failed, Assert.Single(_rebootStates));
            // Without a connection, one failure message and a Failed state are raised, and no
            // reboot command reaches the executor.
            Assert.Equal(0, _commandExecutor.Reboots);
        }

        /// <summary>
        /// 25 records in batches of ten, the 4th and the last two corrupted; a second reading
        /// counts afresh.
        /// </summary>
        [Fact]
        public async Task RecordReadingShowsItsProgress()
        {
            // Each bool tells whether a record is valid. Index 3 and indexes 23 and 24 are false,
            // which gives 22 valid and 3 corrupted.
            _commandExecutor.Records.AddRange(Enumerable.Range(0, 25).Select(x => x != 3 && x < 23));
            await _commandExecutor.OnConnectAsyncCommand(CancellationToken.None, false);
            var mainWindow = new MainWindowViewModel();
            var model = mainWindow.ReadRecordsViewModel.ReadRecordsModel;
            var percentages = new List<int>();
            model.PropertyChanged += (sender, args) =>
            {
                if (args.PropertyName == nameof(model.Percentage))
                {
                    percentages.Add(model.Percentage);
                }
            };

            await mainWindow.ReadRecordsCommand.ExecuteAsync();
            await mainWindow.ReadRecordsCommand.ExecuteAsync();

            // 40, 80 and 100 are 10, 20 and 25 of the 25 records. The 0 shows the percentage reset
            // when the second reading starts.
            Assert.Equal(new[] { 36, 40, 80, 92, 100, 0, 36, 40, 80, 92, 100 }, percentages);
            // The totals are those of a single reading, so the second reading did not add to the
            // first.
            Assert.Equal((22, 3, false), (model.ValidRecords, model.CorruptedRecords, model.IsError));
            Assert.Equal("Transmittion completed.", model.Message);
        }

        [Fact]
        public async Task RecordReadingWithoutConnectionFails()
        {
            // No OnConnectAsyncCommand has run, so the device is not connected.
            var mainWindow = new MainWindowViewModel();

            await mainWindow.ReadRecordsCommand.ExecuteAsync();

            Assert.True(mainWindow.ReadRecordsViewModel.ReadRecordsModel.IsError);
            Assert.Equal("The device is not connected.", mainWindow.ReadRecordsViewModel.ReadRecordsModel.Message);
        }
    }
}
