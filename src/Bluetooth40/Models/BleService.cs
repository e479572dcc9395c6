/*
 * Holds one discovered primary service as hex text, its characteristics in arrival order, and the
 * currently selected characteristic, which the copy command reads.
 */
using System;
using System.Collections.ObjectModel;
using Teltonika.WPF.Base;

namespace FMB.Configurator.Bluetooth40.Models
{
	public class BleService : Model
	{
		private string _primaryService;
		private ObservableCollection<BleCharacteristic> _characteristics;
		private BleCharacteristic _selectedBleCharacteristic;

		public string PrimaryService
		{
			get { return _primaryService; }
			set { SetProperty(ref _primaryService, value); }
		}

		public BleService(byte[] primaryService)
		{
			PrimaryService = BitConverter.ToString(primaryService).Replace("-", "");
			// The list starts empty so the service parser can append characteristics right away.
			Characteristics = new ObservableCollection<BleCharacteristic>();
		}

		public ObservableCollection<BleCharacteristic> Characteristics
		{
			get { return _characteristics; }
			set { SetProperty(ref _characteristics, value); }
		}

		public BleCharacteristic SelectedBleCharacteristic
		{
			get { return _selectedBleCharacteristic; }
			set { SetProperty(ref _selectedBleCharacteristic, value); }
		}
	}
}
