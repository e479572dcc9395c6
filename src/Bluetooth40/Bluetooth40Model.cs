using System.Collections.ObjectModel;
using FMB.Configurator.Bluetooth40.Models;
using UI.Core.Interfaces;

namespace FMB.Configurator.Bluetooth40
{
	/// <summary>
	/// The Bluetooth LE page: its controls, the devices the last scan found and the one chosen.
	/// </summary>
	public class Bluetooth40Model : ConfigurableModelAbstract
	{
		private FoundBleDevice _selectedFoundBleDevice;
		private bool _bluetoothControlVisible;

		public Bluetooth40Model()
		{
			FoundBleDevices = new ObservableCollection<FoundBleDevice>();
		}

		public ObservableCollection<FoundBleDevice> FoundBleDevices { get; }

		public FoundBleDevice SelectedFoundBleDevice
		{
			get { return _selectedFoundBleDevice; }
			set { SetProperty(ref _selectedFoundBleDevice, value); }
		}

		/// <summary>
		/// The scan is offered only on a connected device with a Bluetooth LE module.
		/// </summary>
		public bool BluetoothControlVisible
		{
			get { return _bluetoothControlVisible; }
			set { SetProperty(ref _bluetoothControlVisible, value); }
		}
	}
}
