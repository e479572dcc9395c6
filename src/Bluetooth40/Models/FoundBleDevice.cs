/*
 * Represents one device from a scan. It keeps the raw address bytes for service queries, the same
 * address as hex text for display and copying, the signal strength and name, and the services
 * loaded on demand along with the selected one.
 */
using System;
using System.Collections.ObjectModel;
using Teltonika.WPF.Base;

namespace FMB.Configurator.Bluetooth40.Models
{
	public class FoundBleDevice : Model
	{
		private byte[] _addressBytes;
		private string _address;
		private int _signalStrength;
		private string _name;
		private ObservableCollection<BleService> _bleServices;
		private BleService _selectedBleService;

		public byte[] AddressBytes
		{
			get { return _addressBytes; }
			set { SetProperty(ref _addressBytes, value); }
		}

		public string Address
		{
			get { return _address; }
			set { SetProperty(ref _address, value); }
		}

		public int SignalStrength
		{
			get { return _signalStrength; }
			set { SetProperty(ref _signalStrength, value); }
		}

		public string Name
		{
			get { return _name; }
			set { SetProperty(ref _name, value); }
		}

		public ObservableCollection<BleService> BleServices
		{
			get { return _bleServices; }
			set { SetProperty(ref _bleServices, value); }
		}

		public BleService SelectedBleService
		{
			get { return _selectedBleService; }
			set { SetProperty(ref _selectedBleService, value); }
		}

		public FoundBleDevice(byte[] addressBytes, int signalStrength, string name)
		{
			AddressBytes = addressBytes;
			// Derived from the stored bytes, so {0x01, 0xA2} becomes "01A2".
			Address = BitConverter.ToString(_addressBytes).Replace("-", "");
			SignalStrength = signalStrength;
			Name = name;
			// Stays empty until the services command fills it; that command clears it before each
			// query.
			BleServices = new ObservableCollection<BleService>();
		}
	}
}
