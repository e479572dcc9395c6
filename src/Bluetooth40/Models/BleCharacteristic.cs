/*
 * Holds one characteristic for display: its identifier as hex text and a property byte that the
 * service query sets later.
 */
using System;
using Teltonika.WPF.Base;

namespace FMB.Configurator.Bluetooth40.Models
{
	public class BleCharacteristic : Model
	{
		private string _characteristic;
		private byte _property;

		public string Characteristic
		{
			get { return _characteristic; }
			set { SetProperty(ref _characteristic, value); }
		}

		public BleCharacteristic(byte[] characteristic)
		{
			// Bytes become uppercase hex without separators, so {0x0A, 0x1B} gives "0A1B".
			Characteristic = BitConverter.ToString(characteristic).Replace("-", "");
		}

		public byte Property
		{
			get { return _property; }
			set { SetProperty(ref _property, value); }
		}
	}
}
