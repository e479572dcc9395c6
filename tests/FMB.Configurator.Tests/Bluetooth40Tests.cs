/*
 * Drives the Bluetooth 4.0 page's view model against a CommandExecutor preloaded with two BLE
 * devices, the first with two services and their characteristics. The constructor registers that
 * executor and a connected device in ResourceLocator before the view model is built. The shared
 * helper scans, selects the first found device and then fetches its services, in that order. One
 * test checks how devices, services and characteristics are rendered. The other builds controls
 * from a configuration, checks the context menu that groups them by connection and pairs them by
 * text, and copies a selection into one connection.
 */
using System.Linq;
using System.Threading.Tasks;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Bluetooth40;
using UI.Core;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.Factory.Controls;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// xUnit runs the tests of one collection one at a time; these tests share ResourceLocator
    /// registrations with the other classes of "Global state".
    /// </summary>
    [Collection("Global state")]
    public class Bluetooth40Tests
    {
        private readonly Bluetooth40ViewModel _viewModel;

        public Bluetooth40Tests()
        {
            var executor = new CommandExecutor();
            // The assertions show how these bytes surface: the address {0x01, 0xA2, 0xFF} reads as
            // "01A2FF", and property 0x12 reads as "18", its decimal value.
            var tag = new BleDeviceState { Address = new byte[] { 0x01, 0xA2, 0xFF }, SignalStrength = -60, Name = "Tag" };
            var battery = new BleServiceState { Uuid = new byte[] { 0x18, 0x0F } };
            battery.Characteristics.Add(new BleCharacteristicState { Uuid = new byte[] { 0x2A, 0x19 }, Property = 0x12 });
            battery.Characteristics.Add(new BleCharacteristicState { Uuid = new byte[] { 0x2A, 0x1A }, Property = 0x02 });
            var information = new BleServiceState { Uuid = new byte[] { 0x18, 0x0A } };
            information.Characteristics.Add(new BleCharacteristicState { Uuid = new byte[] { 0x2A, 0x29 }, Property = 0x02 });
            tag.Services.Add(battery);
            tag.Services.Add(information);
            executor.BleDevices.Add(tag);
            executor.BleDevices.Add(new BleDeviceState { Address = new byte[] { 0x10, 0x20 }, SignalStrength = -75, Name = "Sensor" });
            ResourceLocator.Register("CommandExecutor", executor);
            // With this device registered, the first test expects BluetoothControlVisible to be
            // true after OnChangedInit.
            ResourceLocator.Register("CurrentDevice", new CurrentDevice { Connected = true, StatusProtocolFeatures = StatusProtocolFeatures.BleModule });
            _viewModel = new Bluetooth40ViewModel();
        }

        private async Task ScanAndGetServicesOfTheFirstDevice()
        {
            await _viewModel.ScanAsyncCommand.ExecuteAsync();
            // A device is selected before GetServicesAsyncCommand runs, and its services are read
            // back from SelectedFoundBleDevice.BleServices.
            _viewModel.Model.SelectedFoundBleDevice = _viewModel.Model.FoundBleDevices[0];
            await _viewModel.GetServicesAsyncCommand.ExecuteAsync();
        }

        [Fact]
        public async Task ScanFindsTheDevicesAndGetServicesTheirCharacteristics()
        {
            _viewModel.OnChangedInit();
            await ScanAndGetServicesOfTheFirstDevice();

            Assert.True(_viewModel.Model.BluetoothControlVisible);
            Assert.Equal(new[] { "01A2FF -60 Tag", "1020 -75 Sensor" },
                _viewModel.Model.FoundBleDevices.Select(x => $"{x.Address} {x.SignalStrength} {x.Name}"));
            var services = _viewModel.Model.SelectedFoundBleDevice.BleServices;
            Assert.Equal(new[] { "180F: 2A19 18, 2A1A 2", "180A: 2A29 2" },
                services.Select(x => x.PrimaryService + ": " + string.Join(", ", x.Characteristics.Select(c => $"{c.Characteristic} {c.Property}"))));
        }

        [Fact]
        public async Task ContextMenuPairsByTextAndCopiesTheSelectionIntoTheConnection()
        {
            _viewModel.CreateControls(new Bluetooth40Configuration
            {
                UiControls =
                {
                    new UiControl { ParameterId = 100, Connection = 1 },
                    new UiControl
                    {
                        ControlType = UiControlType.Label,
                        NestedControls =
                        {
                            new UiControl { ParameterId = 101, Connection = 1, Service = "Battery" },
                            new UiControl { ParameterId = 102, Connection = 1, Characteristic = "Battery" }
                        }
                    },
                    new UiControl { ParameterId = 103, Connection = 1, Characteristic = "Level" },
                    new UiControl { ParameterId = 104, Connection = 1, Service = "Level" },
                    new UiControl { ParameterId = 200, Connection = 2 },
                    new UiControl { ParameterId = 201, Connection = 2, Service = "Level" }
                }
            });
            await ScanAndGetServicesOfTheFirstDevice();
            var service = _viewModel.Model.SelectedFoundBleDevice.SelectedBleService = _viewModel.Model.SelectedFoundBleDevice.BleServices[0];
            service.SelectedBleCharacteristic = service.Characteristics[1];

            // For each connection, the control with neither Service nor Characteristic gives
            // AddressId, and controls sharing a text form one sub-menu, including those nested in
            // the label. Battery pairs service 101 with characteristic 102 and Level pairs 104
            // with 103; connection 2's Level has no characteristic, so it shows 0.
            Assert.Equal(new[] { "1@100: Battery 101/102, Level 104/103", "2@200: Level 201/0" },
                _viewModel.ContextMenu.Select(x => $"{x.ConnectionId}@{x.AddressId}: " + string.Join(", ", x.SubMenus.Select(s => $"{s.ConnectionType} {s.ServiceId}/{s.CharacteristicId}"))));

            _viewModel.CopyValuesToConnectionCommand.Execute(_viewModel.ContextMenu[0].SubMenus[1]);

            // Copying into connection 1's Level sub-menu writes the device address to 100, the
            // selected service 180F to 104 and the characteristic 2A1A to 103, and leaves the
            // Battery pair empty.
            Assert.Equal(new object[] { "01A2FF", "", "", "2A1A", "180F" },
                new[] { 100, 101, 102, 103, 104 }.Select(x => _viewModel.Model.Controls.FindControl(x).GetModelValue()));
        }
    }
}
