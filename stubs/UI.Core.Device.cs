// Stand-in for UI.Core.Device: what the configurator knows of the device it works with.
using System;
using Configuration.Generator;
using Teltonika.WPF.Base;
using UI.Core.Conventions;

namespace UI.Core.Device
{
    public class CurrentDevice : Model
    {
        private ConfigurationType _configurationType;
        private bool _connected;

        public ConfigurationType ConfigurationType
        {
            get => _configurationType;
            set => SetProperty(ref _configurationType, value);
        }

        public bool Connected
        {
            get => _connected;
            set => SetProperty(ref _connected, value);
        }

        public ConnectionType ConnectionType { get; set; }

        public Version ProtocolVersion { get; set; }

        public string Imei { get; set; }

        public string FmType { get; set; }

        public string[] HardwareInfo { get; set; }

        public FwHwFeatures FwHwFeatures { get; set; } = new FwHwFeatures();

        public StatusProtocolFeatures StatusProtocolFeatures { get; set; }

        /// <summary>
        /// Takes the device type of the configuration version opened offline.
        /// </summary>
        public void InitializeOffline(ExistingConfigurationVersion configurationVersion)
        {
            FmType = configurationVersion.FmType;
        }

        public void SetConfigurationTypeOffline()
        {
            ConfigurationType = ConfigurationType.Offline;
        }

        /// <summary>
        /// The device's full hardware version and its firmware version, which pick the
        /// configuration version of a connected device.
        /// </summary>
        public string HardwareVersion { get; set; }

        public string FirmwareVersion { get; set; }

        public DeviceFeatures DeviceFeatures { get; set; }
    }

    /// <summary>
    /// How the device is connected.
    /// </summary>
    public enum ConnectionType
    {
        Usb,
        Bluetooth
    }

    /// <summary>
    /// A device the configurator can work with; the Imei "offline" stands for working without one.
    /// </summary>
    public class ConnectedDevice
    {
        public string Imei { get; set; }
    }
}
