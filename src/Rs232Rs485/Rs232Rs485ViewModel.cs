/*
 * Drives the RS232/RS485 page. It builds the page's controls from configuration and, while the
 * page is active for a non-template configuration, polls the device for fuel sensor ids.
 * OnChangedInit starts one background loop tied to a CancellationTokenSource, and OnChangeCleanup
 * cancels it. Each poll reads the ids as bytes, converts each byte to its decimal string, and
 * merges them into the shared AssignableSensorsCollection by adding new ids and removing
 * selectable ones the device no longer reports.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.AssignableSensors.CustomControl;
using JetBrains.Annotations;
using Teltonika.Functional;
using UI.Core;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.Factory.Controls;
using UI.Core.Helpers.Enums;
using UI.Core.Interfaces;
using log4net;

namespace FMB.Configurator.Rs232Rs485
{
	public class Rs232Rs485ViewModel : ConfigurableViewModelAbstract<Rs232Rs485Configuration, Rs232Rs485Model>
	{

		public sealed override Rs232Rs485Model Model { get; set; }

		private readonly AssignableSensorsCollection _llsItems;
		private readonly CurrentDevice _currentDevice = ResourceLocator.Find<CurrentDevice>("CurrentDevice");
		private CancellationTokenSource _cancellationTokenSource;
		private readonly CommandExecutor _commandExecutor = ResourceLocator.Find<CommandExecutor>("CommandExecutor");
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public Rs232Rs485ViewModel()
		{
			_llsItems = ResourceLocator.Find<AssignableSensorsCollection>("AssignableSensorsCollection");
			Model = new Rs232Rs485Model();
		}

		/// <summary>
		/// The shared fuel sensor list, which the page's sensor id controls choose from.
		/// </summary>
		public AssignableSensorsCollection LlsItems => _llsItems;

		public Result CreateControls(Rs232Rs485Configuration configuration)
		{
			// Controls are generated from the configuration's UiControls and replace any controls
			// the model held before.
			Model.Controls = Generators.GenerateControls(configuration.UiControls);
			return Result.Ok();
		}

		public override void OnChangedInit()
		{
			// Template configurations have no live device to poll, so no scan is started.
			if (_currentDevice.ConfigurationType == ConfigurationType.Template)
			{
				return;
			}

			// A new loop starts only when none exists or the previous one was cancelled, so
			// repeated initialisation while a scan is running does not start a second one.
			if (_cancellationTokenSource == null || (_cancellationTokenSource != null && _cancellationTokenSource.IsCancellationRequested))
			{
				_cancellationTokenSource = new CancellationTokenSource();

				// The task is not awaited. The loop runs in the background until the token is
				// cancelled.
				InfiniteScan(_cancellationTokenSource.Token);
			}

		}

		private async Task InfiniteScan(CancellationToken cancellationToken)
		{
			await Task.Delay(1000, cancellationToken).ConfigureAwait(continueOnCapturedContext: true);

			while (!cancellationToken.IsCancellationRequested)
			{

				var lls = await ManageLlsSensorsIds(cancellationToken).ConfigureAwait(continueOnCapturedContext: true);

				if (lls.IsFailure)
				{
					// After a failed poll the loop waits 2 seconds before retrying, against 1
					// second after a success. A cancellation during this wait, or during the first
					// delay, ends the task through the delay's cancellation exception, which is
					// not caught here.
					await Task.Delay(2000, cancellationToken).ConfigureAwait(true);
				}
				else
				{
					try
					{
						await Task.Delay(1000, cancellationToken).ConfigureAwait(true);
					}
					catch (Exception)
					{
						// Cancellation during the normal wait ends the loop quietly.
						break;
					}
				}
			}
		}

		private async Task<Result> ManageLlsSensorsIds(CancellationToken cancellationToken)
		{
			Result<byte[]> getLlsSensorsIdsResult = await _commandExecutor.GetSenorsIds(SensorType.LlsFuel, cancellationToken);

			if (getLlsSensorsIdsResult.IsFailure)
			{
				Log.ErrorFormat("Failed to get Lls Fuel sensors' ids. {0}", getLlsSensorsIdsResult.Error);
				return Result.Fail("Failed to get Lls Fuel sensors' ids");
			}

			List<string> llsSensorsIds = GetListOfLlsFuelSensorsIdsFromBytes(getLlsSensorsIdsResult.Value);

			Log.DebugFormat("Got {0} Dallas Temperature sensors ids", llsSensorsIds.Count);

			UpdateSensorsModel(llsSensorsIds);

			return Result.Ok();
		}

		private List<string> GetListOfLlsFuelSensorsIdsFromBytes(byte[] sensorsIdsBytes)
		{
			var result = new List<string>();

			// Each byte becomes one id string in decimal form. For example, the bytes {3, 12} give
			// "3" and "12".
			foreach (byte id in sensorsIdsBytes)
			{
				Log.DebugFormat("Arrived id: {0}", id);
				result.Add(id.ToString());
			}

			return result;
		}

		private void UpdateSensorsModel(ICollection<string> ids)
		{
			var sensorsToRemove = new List<AssignableSensor>();

			foreach (AssignableSensor sensor in _llsItems.AssignableSensors)
			{
				// The sensor with id "0" is never removed, and neither is any sensor that is not
				// selectable.
				if (!sensor.Id.Equals("0", StringComparison.Ordinal))
				{
					if (!ids.Contains(sensor.Id) && sensor.IsSelectable)
					{
						Log.DebugFormat("Received ids do not contain: {0}", sensor.Id);
						sensorsToRemove.Add(sensor);
					}
				}
			}

			// Additions happen before removals, and removals work from a separate list so the
			// collection is not changed while it is being enumerated. For example, with existing
			// ids "0", "3" and "7" and received ids "3" and "5", id "5" is added and "7" is
			// removed.
			foreach (string id in ids)
			{
				if (_llsItems.AssignableSensors.FirstOrDefault(x => x.Id == id) == null)
				{
					Log.DebugFormat("New lls id arrived: {0}", id);
					// Newly reported sensors are created with both flags true, which makes them
					// selectable and so removable by a later poll.
					_llsItems.AssignableSensors.Add(new AssignableSensor(id, true, true));
				}
			}

			foreach (AssignableSensor removalItem in sensorsToRemove)
			{
				Log.DebugFormat("Removing lls id: {0}", removalItem.Id);
				_llsItems.AssignableSensors.Remove(removalItem);
			}
		}

		public override void OnChangeCleanup()
		{
			// The null-conditional call covers cleanup before any scan has started. A later
			// OnChangedInit sees the cancelled source and starts a fresh loop.
			_cancellationTokenSource?.Cancel();
		}
	}
}
