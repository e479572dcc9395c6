/*
 * Runs a Bluetooth LE panel: it scans for devices, lists a selected device's services and
 * characteristics, and copies the selected address, service and characteristic into generated
 * configuration controls. CreateControls builds the controls and a context menu that groups their
 * ids by connection number, and the copy command later searches that menu. Scans and service
 * queries share the _discovering flag, which blocks both commands while either runs and is cleared
 * in finally blocks. RunTimeConstructor creates the model, commands and menu, so it has to run
 * first.
 */
using FMB.Configurator.Bluetooth40.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Configuration.Generator.Shared.XmlModels;
using SerialPortWrapper;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using Teltonika.WPF.Base.Utils;
using UI.Core;
using UI.Core.Device;
using UI.Core.Factory.Controls;
using UI.Core.Helpers.Types;
using UI.Core.Interfaces;

namespace FMB.Configurator.Bluetooth40
{
	[DynamicContent(typeof(Bluetooth40View))]
	public class Bluetooth40ViewModel : ConfigurableViewModelAbstract<Bluetooth40Configuration, Bluetooth40Model>
	{
		private IBluetoothDiscoverable _commandExecutor;
		private CurrentDevice _currentDevice;
		private bool _discovering;
		private ObservableCollection<Bluetooth40ContextMenu> _contextMenu;

		public sealed override Bluetooth40Model Model { get; set; }

		public ObservableCollection<Bluetooth40ContextMenu> ContextMenu
		{
			get { return _contextMenu; }
			set { SetProperty(ref _contextMenu, value); }
		}

		public override void RunTimeConstructor()
		{
			_currentDevice = ResourceLocator.Find<CurrentDevice>(nameof(CurrentDevice));
			_commandExecutor = ResourceLocator.Find<CommandExecutor>(nameof(CommandExecutor));

			Model = new Bluetooth40Model();

			// Both async commands are refused while a scan or a service query has _discovering
			// set.
			ScanAsyncCommand = new AsyncCommand(OnScanAsyncCommand, () => !_discovering);

			// A selected device is also required, since the handler reads its AddressBytes and
			// clears its services.
			GetServicesAsyncCommand = new AsyncCommand(OnGetServicesAsyncCommand, () => !_discovering && Model.SelectedFoundBleDevice != null);

			CopyValuesToConnectionCommand = new RelayCommand<Bluetooth40ContextSubMenu>(OnCopyValuesToConnectionCommand);

			CopyToClipboard = new RelayCommand<string>(OnCopyToClipboard);

			ContextMenu = new ObservableCollection<Bluetooth40ContextMenu>();
		}

		/// <summary>
		/// Design-time setup gives the shared device a connected USB state with protocol version
		/// 0.12.
		/// </summary>
		public override void DesignTimeConstructor()
		{
			_currentDevice = ResourceLocator.Find<CurrentDevice>(nameof(CurrentDevice), true);
			_commandExecutor = ResourceLocator.Find<CommandExecutor>(nameof(CommandExecutor), true);
			Model = new Bluetooth40Model();
			_currentDevice.Connected = true;
			_currentDevice.ConnectionType = ConnectionType.Usb;
			_currentDevice.ProtocolVersion = new Version(0, 12);
		}

		public override void OnChangedInit()
		{
		    // Bluetooth controls show only for a connected device that reports the BleModule
		    // status feature.
		    Model.BluetoothControlVisible = _currentDevice.Connected && _currentDevice.StatusProtocolFeatures.HasFlag(UI.Core.Conventions.StatusProtocolFeatures.BleModule);
		}

		public Result CreateControls(Bluetooth40Configuration configuration)
		{
			Model.Controls = Generators.GenerateControls(configuration.UiControls);

            //Generate context menu for copy BLE characteristics
		    ContextMenu = UpdateContextMenu(configuration.UiControls);

			return Result.Ok();
		}

		/// <summary>
		/// Collects one menu entry per connection number from the control tree, recursing into
		/// nested controls. An entry comes from a control with Connection above 0 and neither
		/// Service nor Characteristic set, and that control's ParameterId becomes AddressId. The
		/// first such control found for a connection number wins.
		/// </summary>
		private ObservableCollection<Bluetooth40ContextMenu> UpdateContextMenu(ICollection<UiControl> uiControls)
		{
			var contextMenu = new ObservableCollection<Bluetooth40ContextMenu>();

			foreach (var uiControl in uiControls)
			{
				if (uiControl.Connection > 0 && string.IsNullOrEmpty(uiControl.Service) && string.IsNullOrEmpty(uiControl.Characteristic) && contextMenu.FirstOrDefault(x => x.ConnectionId == uiControl.Connection) == null)
				{
					contextMenu.Add(new Bluetooth40ContextMenu
					{
						ConnectionId = uiControl.Connection,
						AddressId = uiControl.ParameterId
					});
				}

				if (uiControl.NestedControls.Count > 0)
				{
					// Nested entries are added only for connection numbers not yet present. For
					// example, an address control for connection 2 at this level shadows a nested
					// one for connection 2.
					foreach (var item in UpdateContextMenu(uiControl.NestedControls).Where(item => contextMenu.FirstOrDefault(x => x.ConnectionId == item.ConnectionId) == null))
					{
						contextMenu.Add(item);
					}
				}
			}

			// Submenus are rebuilt from this level's controls, and that search also covers nested
			// ones. This replaces the SubMenus the recursive call assigned, so the outermost call
			// decides the final submenus.
			foreach (var cMenu in contextMenu)
			{
				cMenu.SubMenus = UpdateContextSubMenu(cMenu, uiControls);
			}

			return contextMenu;
		}

		/// <summary>
		/// Builds the submenus for one connection, each pairing a service control and a
		/// characteristic control that share the same text key. For example, Service "1" with
		/// ParameterId 100 and Characteristic "1" with ParameterId 101, both on connection 2, give
		/// one submenu with ConnectionType "1", ServiceId 100 and CharacteristicId 101.
		/// </summary>
		private ObservableCollection<Bluetooth40ContextSubMenu> UpdateContextSubMenu(Bluetooth40ContextMenu bluetooth40ContextMenu,
			IEnumerable<UiControl> uiControls)
		{
			var bluetooth40ContextSubMenu = new ObservableCollection<Bluetooth40ContextSubMenu>();

			foreach (var uiControl in uiControls)
			{
				if (uiControl.Connection == bluetooth40ContextMenu.ConnectionId)
				{
					if (!string.IsNullOrEmpty(uiControl.Service) || !string.IsNullOrEmpty(uiControl.Characteristic))
					{
						// A control joins an existing submenu whose key equals either its Service
						// text or its Characteristic text, compared ordinally.
						var subMenu = bluetooth40ContextSubMenu.FirstOrDefault(x =>
							string.Equals(x.ConnectionType, uiControl.Service, StringComparison.Ordinal) || string.Equals(x.ConnectionType, uiControl.Characteristic, StringComparison.Ordinal));

						if (subMenu == null)
						{
							subMenu = new Bluetooth40ContextSubMenu();
							bluetooth40ContextSubMenu.Add(subMenu);
						}

						// When a control has both texts, Service wins and only ServiceId is set.
						if (!string.IsNullOrEmpty(uiControl.Service))
						{
							subMenu.ConnectionType = uiControl.Service;
							subMenu.ServiceId = uiControl.ParameterId;
						}
						else if (!string.IsNullOrEmpty(uiControl.Characteristic))
						{
							subMenu.ConnectionType = uiControl.Characteristic;
							subMenu.CharacteristicId = uiControl.ParameterId;
						}
					}
				}

				if (uiControl.NestedControls.Count > 0)
				{
					// Nested results merge by key. A new key is appended, and an existing submenu
					// takes the other id when it already holds one side, so a service and a deeper
					// characteristic still pair up.
					foreach (var item in UpdateContextSubMenu(bluetooth40ContextMenu, uiControl.NestedControls))
					{
						var subMenu = bluetooth40ContextSubMenu.FirstOrDefault(x => string.Equals(x.ConnectionType, item.ConnectionType, StringComparison.Ordinal));

						if (subMenu == null)
						{
							bluetooth40ContextSubMenu.Add(item);
						}
						else
						{
							if (subMenu.ServiceId > 0 && (item.CharacteristicId > 0))
							{
								subMenu.CharacteristicId = item.CharacteristicId;
							}
							else if (subMenu.CharacteristicId > 0 && item.ServiceId > 0)
							{
								subMenu.ServiceId = item.ServiceId;
							}
						}
					}
				}
			}

			return bluetooth40ContextSubMenu;
		}

		public RelayCommand<Bluetooth40ContextSubMenu> CopyValuesToConnectionCommand { get; set; }

		private void OnCopyValuesToConnectionCommand(Bluetooth40ContextSubMenu sub)
		{
			// The owning menu is found by the submenu instance; if no menu holds it, the command
			// does nothing.
			var bleControlParameters = ContextMenu.FirstOrDefault(x => x.SubMenus.Contains(sub));
			if (bleControlParameters == null)
			{
				return;
			}

			// Each found control gets the value from the selected device, its selected service, or
			// that service's selected characteristic. Ids that match no control are skipped.
			var controlAddress = Model.Controls.FindControl(bleControlParameters.AddressId);
			controlAddress?.UpdateValue(Model.SelectedFoundBleDevice.Address);

			var controlService = Model.Controls.FindControl(sub.ServiceId);
			controlService?.UpdateValue(Model.SelectedFoundBleDevice.SelectedBleService.PrimaryService);

			var controlCharacteristic = Model.Controls.FindControl(sub.CharacteristicId);
			controlCharacteristic?.UpdateValue(Model.SelectedFoundBleDevice.SelectedBleService.SelectedBleCharacteristic.Characteristic);
		}

		public RelayCommand<string> CopyToClipboard { get; set; }

		private void OnCopyToClipboard(string item)
		{
			// Clipboard exceptions are discarded, so a failed copy has no visible effect.
			try
			{
				Clipboard.SetText(item);
			}
			catch (Exception)
			{}
		}

		public AsyncCommand ScanAsyncCommand { get; private set; }

		private async Task OnScanAsyncCommand(CancellationToken cancellationToken)
		{
			_discovering = true;
			// The list is cleared first, so a failed or cancelled scan leaves it empty.
			Model.FoundBleDevices.Clear();
			try
			{
				var result =
					await _commandExecutor.DiscoverBleDevices(cancellationToken);
				if (result.IsFailure)
				{
					return;
				}

				// Values arrive in triples per device: address bytes, signal strength as text
				// converted to int, and name. Integer division drops a partial triple, so 7 values
				// give 2 devices.
				var count = result.Value.Count / 3;
				for (var i = 0; i < count; i++)
				{
					Model.FoundBleDevices.Add(new FoundBleDevice((byte[]) result.Value[i * 3].Value, (int) TypeConverter.Convert(typeof (int), result.Value[i * 3 + 1].Value.ToString()), result.Value[i * 3 + 2].Value.ToString()));
				}
			}
			finally
			{
				_discovering = false;
			}
		}

		public AsyncCommand GetServicesAsyncCommand { get; private set; }

		private async Task OnGetServicesAsyncCommand(CancellationToken cancellationToken)
		{
			_discovering = true;
			Model.SelectedFoundBleDevice.BleServices.Clear();
			try
			{
				var response = await _commandExecutor.GetBleServices(Model.SelectedFoundBleDevice.AddressBytes, cancellationToken);
				if (response.IsFailure)
				{
					return;
				}

				var i = -1;
				var responseValues = response.Value;
				BleService bleService = null;
				BleCharacteristic bleCharacteristic = null;
				while (++i < responseValues.Count)
				{
					// The reply is a flat list read in order: key 4 starts a service, key 6 starts
					// a characteristic, and key 7 sets the current characteristic's Property.
					// Other keys are ignored. A pending characteristic joins its service when the
					// next characteristic or service starts. For keys 4,6,7,6,4,6, the first
					// service gets two characteristics (the first with a property) and the second
					// service gets one.
					switch ((ushort)responseValues[i].Key)
					{
						case 4:
							if (bleService != null)
							{
								if (bleCharacteristic != null)
								{
									bleService.Characteristics.Add(bleCharacteristic);
									bleCharacteristic = null;
								}
								Model.SelectedFoundBleDevice.BleServices.Add(bleService);
							}
							bleService = new BleService((byte[]) responseValues[i].Value);
							break;
						case 6:
							if (bleService != null && bleCharacteristic != null)
							{
								bleService.Characteristics.Add(bleCharacteristic);
							}
							bleCharacteristic = new BleCharacteristic((byte[]) responseValues[i].Value);
							break;
						case 7:
							if (bleCharacteristic != null)
							{
								bleCharacteristic.Property = (byte) responseValues[i].Value;
							}
							break;
					}
				}

				// The last service and characteristic are still pending after the loop and are
				// added here.
				if (bleService != null)
				{
					if (bleCharacteristic != null)
					{
						bleService.Characteristics.Add(bleCharacteristic);
					}
					Model.SelectedFoundBleDevice.BleServices.Add(bleService);
				}
			}
			finally
			{
				_discovering = false;
			}
		}
	}
}
