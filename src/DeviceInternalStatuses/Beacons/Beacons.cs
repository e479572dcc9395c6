/*
 * Parses beacon status payloads from the device into beacon models. BeaconParser reads a
 * StatusData byte array through BeaconReader, a BinaryReader whose multi-byte integers are
 * big-endian. For the fixed layout, a flag bit picks IBeacon or EddyStoneBeacon; a length-prefixed
 * layout builds a UniversalBeacon instead. BeaconModelBase keeps the flag byte private and exposes
 * which optional fields were present. BeaconsModel collects parsed beacons together with a view
 * type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using log4net;
using SerialPortWrapper;
using UI.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
	public abstract class BeaconModelBase
	{
		public string Id { get; set; }
		public int Rssi { get; set; }
		public ushort BatteryVoltage { get; set; }
		public short Temperature { get; set; }

		public bool RssiAvailable => Flags.HasFlag(BeaconFlag.Rssi);
		public bool BatteryVoltageAvailable => Flags.HasFlag(BeaconFlag.BatteryVoltage);
		public bool TemperatureAvailable => Flags.HasFlag(BeaconFlag.Temperature);
		/// <summary>
		/// Can only be set from outside. The *Available properties are derived from it, so it must
		/// be assigned before they are read.
		/// </summary>
		public BeaconFlag Flags { private get; set; }

		public string AdditionalData { get; set; }
		public string Name { get; set; }

		public abstract BeaconType BeaconType { get; }

		/// <summary>
		/// Reads the single-beacon layout that BeaconParser.TryParseSingle reads: flag byte, ID (20
		/// bytes for iBeacon, otherwise 16), signed RSSI, then the optional voltage and temperature.
		/// </summary>
		public void SetProperties(byte[] bytes)
		{
			using (var reader = new BeaconReader(bytes))
			{
				Flags = (BeaconFlag)reader.ReadByte();
				Id = reader.ReadHexString(Flags.HasFlag(BeaconFlag.IBeacon) ? 20 : 16);
				// ReadSByte keeps RSSI signed, so the byte 0xC5 gives -59.
				Rssi = reader.ReadSByte();

				if (BatteryVoltageAvailable)
				{
					BatteryVoltage = reader.ReadUInt16();
				}

				if (TemperatureAvailable)
				{
					Temperature = reader.ReadInt16();
				}
			}
		}
	}

	public class BeaconParser : IBeaconParser
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Any failure is logged and returns false with beacon set to null. That includes a
		/// response value that is not StatusData, or a payload that ends before a single-byte read.
		/// </summary>
		public bool TryParseSingle(ResponseValue response, out BeaconModelBase beacon)
		{
			try
			{
				var data = (StatusData)response.Value;
				using (var reader = new BeaconReader(data.ByteValue))
				{
					var flags = (BeaconFlag)reader.ReadByte();
					if (flags.HasFlag(BeaconFlag.IBeacon))
					{
						beacon = new IBeacon
						{
							Id = reader.ReadHexString(20),
						};
					}
					else
					{
						beacon = new EddyStoneBeacon
						{
							Id = reader.ReadHexString(16),
						};
					}

					beacon.Rssi = reader.ReadSByte();
					// Flags are assigned after the object is created but before the *Available
					// checks, which depend on them.
					beacon.Flags = flags;

					if (beacon.BatteryVoltageAvailable)
					{
						beacon.BatteryVoltage = reader.ReadUInt16();
					}

					if (beacon.TemperatureAvailable)
					{
						beacon.Temperature = reader.ReadInt16();
					}
				}

				return true;
			}
			catch (Exception e)
			{
				Log.Error(e);
				beacon = null;
				return false;
			}
		}

		public bool TryParseUniversal(ResponseValue response, out BeaconModelBase beacon)
		{
			try
			{
				var data = (StatusData)response.Value;
				var bytes = data.ByteValue;

				beacon = new UniversalBeacon();

				using (var reader = new BeaconReader(bytes))
				{
					// Each variable part has a one-byte length prefix, so every part is 0–255
					// bytes long.
					var nameLength = reader.ReadByte();
					beacon.Name = reader.ReadStringAnsi(nameLength);
					beacon.Rssi = reader.ReadSByte();

					var beaconIdLength = reader.ReadByte();
					// Each byte becomes two uppercase hex digits, so {0x0A, 0xFF} gives "0AFF".
					beacon.Id = reader.ReadHexString(beaconIdLength);

					var additionalDataLength = reader.ReadByte();
					beacon.AdditionalData = reader.ReadHexString(additionalDataLength);
				}

				return true;
			}
			catch (Exception e)
			{
				Log.Error(e);
				beacon = null;
				return false;
			}
		}
	}

	public class BeaconReader : BinaryReader
	{
		public BeaconReader(byte[] buffer)
			: base(new MemoryStream(buffer))
		{
		}

		public override ushort ReadUInt16()
		{
			// The first byte is the high byte, so 0x01 followed by 0x2C gives 300.
			return (ushort)(ReadByte() << 8 | ReadByte());
		}

		public override short ReadInt16()
		{
			// The cast to short makes values above 0x7FFF negative, so 0xFF followed by 0xFE gives
			// -2.
			return (short)(ReadByte() << 8 | ReadByte());
		}

		public override uint ReadUInt32()
		{
			return (uint)(ReadByte() << 24 | ReadByte() << 16 | ReadByte() << 8 | ReadByte());
		}

		public override int ReadInt32()
		{
			return ReadByte() << 24 | ReadByte() << 16 | ReadByte() << 8 | ReadByte();
		}

		public string ReadHexString(int length)
		{
			return BitConverter.ToString(ReadBytes(length)).Replace("-", "");
		}

		public string ReadStringAnsi(int length)
		{
			// Decodes as ASCII, so any byte above 0x7F becomes '?'.
			return Encoding.ASCII.GetString(ReadBytes(length));
		}
	}

	public class BeaconsModel
	{
		public BeaconViewType BeaconViewType { get; set; }
		public ICollection<BeaconModelBase> Beacons { get; }

		/// <summary>
		/// Starts with an empty mutable list and BeaconViewType.None.
		/// </summary>
		public BeaconsModel()
		{
			Beacons = new List<BeaconModelBase>();
			BeaconViewType = BeaconViewType.None;
		}
	}

	public class IBeacon : BeaconModelBase
	{
		public override BeaconType BeaconType => BeaconType.IBeacon;
	}

	public class UniversalBeacon : BeaconModelBase
	{
		public override BeaconType BeaconType => BeaconType.Universal;
	}

	public class EddyStoneBeacon : BeaconModelBase
	{
		public override BeaconType BeaconType => BeaconType.EddyStone;
	}
}
