/*
 * Backs a maintenance tab through public async commands. They capture a device log, a dump or
 * accelerometer data into a folder taken from settings, open those folders, toggle douts, and fill
 * an LLS calibration table whose rows feed a four-coefficient polynomial. Log and accelerometer
 * captures start the fire-and-forget Countdown, which polls the shared _captureLogCompleted flag
 * and stops once the capture method sets it in its finally block. Log and dump captures pack their
 * output with the current configuration into a zip and then remove the working folder, while the
 * accelerometer capture uploads straight to its folder. The LLS table is refilled to four rows
 * whenever it is cleared or drops below four, and measuring or exporting recomputes the
 * coefficients from it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator;
using FMB.Configurator.Container;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.Properties;
using FMB.Portation;
using log4net;
using Microsoft.Win32;
using Teltonika.WPF.Base;
using UI.Core;
using UI.Core.Communication;
using UI.Core.Communication.Events.Notification;
using UI.Core.Communication.Responses.AdvancedResponses;
using UI.Core.Device;
using UI.Core.DeviceDataExport;
using UI.Core.Events;
using UI.Core.Helpers;
using UI.Core.Helpers.Enums;
using UI.Core.Helpers.Writers;
using UI.Core.Interfaces;
using Unity;
using EventMessenger = UI.Core.EventMessenger;
using NotificationType = UI.Core.Helpers.Enums.NotificationType;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance
{
	public class MaintenanceViewModel : ViewModelAbstract<MaintenanceModel>
	{
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private readonly CurrentDevice _currentDevice = ResourceLocator.Find<CurrentDevice>("CurrentDevice", false);
		private MaintenanceModel _model;
		/// <summary>
		/// Shared by the log and accelerometer captures and read by Countdown: false while a
		/// capture runs, set true in their finally blocks to end the countdown loop.
		/// </summary>
		private bool _captureLogCompleted;
		private readonly ICommunication _commandExecutor = ResourceLocator.Find<CommandExecutor>("CommandExecutor", false);
		private readonly IConfigurationProvider _configurationProvider = DependencyFactory.Container.Resolve<IConfigurationProvider>();

		public AsyncCommand<int> ToggleDoutStateAsyncCommand { get; }
		public AsyncCommand OpenLogDir { get; }
		public AsyncCommand OpenDumpDir { get; }
		public AsyncCommand OpenAccDir { get; }
		public AsyncCommand CaptureLogCommand { get; }
		public AsyncCommand CaptureDumpCommand { get; }
		public AsyncCommand CaptureAccCommand { get; }
		public AsyncCommand AddRow { get; }
		public AsyncCommand<LlsMeasurement> RemoveRow { get; }
		public AsyncCommand ClearRows { get; }
		public AsyncCommand<LlsMeasurement> MeasureLlsCommand { get; }
		public AsyncCommand CalculateLlsPolynom { get; }
		public AsyncCommand ExportLlsDataCommand { get; }
		public sealed override MaintenanceModel Model
		{
			get { return _model; }
			set { SetProperty(ref _model, value, "Model"); }
		}

		public MaintenanceViewModel()
		{
			// Seeds four empty rows, the same count that OnClearRows restores and OnRemoveRow
			// keeps as a minimum, and the number of coefficients a0–a3 the polynomial step fills.
			Model = new MaintenanceModel();
			Model.LlsMeasurements.Add(new LlsMeasurement());
			Model.LlsMeasurements.Add(new LlsMeasurement());
			Model.LlsMeasurements.Add(new LlsMeasurement());
			Model.LlsMeasurements.Add(new LlsMeasurement());
			// Each command wraps one private handler below; the generic ones receive the command
			// parameter (a dout id or a table row) before the cancellation token.
			CaptureLogCommand = new AsyncCommand(OnCaptureLogCommand);
			CaptureDumpCommand = new AsyncCommand(OnCaptureDumpCommand);
			CaptureAccCommand = new AsyncCommand(OnCaptureAccCommand);
			ToggleDoutStateAsyncCommand = new AsyncCommand<int>(OnToggleDoutState);
			OpenAccDir = new AsyncCommand(OnOpenAccDir);
			OpenDumpDir = new AsyncCommand(OnOpenDumpDir);
			OpenLogDir = new AsyncCommand(OnOpenLogDir);
			AddRow = new AsyncCommand(OnAddRow);
			RemoveRow = new AsyncCommand<LlsMeasurement>(OnRemoveRow);
			ClearRows = new AsyncCommand(OnClearRows);
			MeasureLlsCommand = new AsyncCommand<LlsMeasurement>(OnMeasureLlsCommand);
			CalculateLlsPolynom = new AsyncCommand(OnCalculateLlsPolynom);
			ExportLlsDataCommand = new AsyncCommand(OnExportLlsDataCommand);
		}

		private async Task OnCaptureLogCommand(CancellationToken cancellationToken)
		{
			// Log and dump captures share one settings folder; an empty setting falls back to the
			// user's Documents folder (SpecialFolder.Personal).
			Model.LogCaptureDir = Settings.Default.LogCaptureDumpDir;
			if (string.IsNullOrEmpty(Model.LogCaptureDir))
			{
				Model.LogCaptureDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			try
			{
				// A failure here returns before the flag is reset or Countdown starts, so no
				// countdown is left running.
				Directory.CreateDirectory(Model.LogCaptureDir);
			}
			catch (Exception)
			{
				Log.Error("Can't create directory");
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Can't create directory"));
				return;
			}
			// Reset before Countdown starts; if it were still true from an earlier capture, the
			// countdown loop would exit at once.
			_captureLogCompleted = false;
			// This setting is read as minutes, unlike the accelerometer one which is seconds; e.g.
			// 2 gives a 120-second capture and countdown.
			var logCaptureTime = TimeSpan.FromMinutes(Settings.Default.LogCaptureTime);
			var logExport = new LogExport(_currentDevice.FmType, _currentDevice.Imei, Model.LogCaptureDir);
			try
			{
				Directory.CreateDirectory(logExport.OutputDirectory);
			}
			catch (Exception)
			{
				Log.Error("Can't create output directory");
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Can't create directory"));
				return;
			}
			EventMessenger.Messenger.Instance.Send(CommandExecutionNotificationEventArgs.LogCapture(CaptureLogCommand));
			// Not awaited: Countdown is async void and keeps publishing remaining seconds while
			// the capture below is awaited.
			Countdown(logCaptureTime, cancellationToken);
			try
			{
				var captureResult = await _commandExecutor.CaptureLog(logCaptureTime, cancellationToken);
				if (captureResult.IsSuccess)
				{
					// The log text and then the current configuration are written into the working
					// folder before it is zipped. The folder is deleted with no retry, so an
					// IOException here propagates to the caller after the finally block runs.
					var streamWriter = new TextFileWriter(logExport.LogPath);
					streamWriter.Write(captureResult.Value.ToString());
					streamWriter.Save();
					var configurationResult = _configurationProvider.Provide();
					await _commandExecutor.OnStoreConfigurationToFileAsyncCommand(configurationResult, logExport.CfgPath, cancellationToken);
					FileStore.Instance.CompressFolder(logExport.ZipPath, null, logExport.OutputDirectory);
					Directory.Delete(logExport.OutputDirectory, true);
					EventMessenger.Messenger.Instance.Send(new HideNotificationEventArgs());
					Model.ShowLogOpen = true;
				}
				else
				{
					// On failure the working folder created above is left in place and the
					// open-folder link is hidden.
					EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure(captureResult.Error));
					Model.ShowLogOpen = false;
				}
			}
			finally
			{
				// Set on every exit once Countdown has started, so a failure stops it too. The early
				// returns above happen before Countdown starts.
				_captureLogCompleted = true;
			}
		}

		/// <summary>
		/// Publishes the remaining time every 100 ms until _captureLogCompleted is set or the token
		/// is cancelled. Seconds are truncated toward zero and go negative if the capture overruns:
		/// with 120 s and 125.4 s elapsed it sends -5. Cancellation makes Task.Delay throw, which
		/// is caught and logged here because an async void method has no caller to observe it.
		/// </summary>
		private async void Countdown(TimeSpan logCaptureTime, CancellationToken cancellationToken)
		{
			var stopwatch = new Stopwatch();
			stopwatch.Start();
			try
			{
				while (!cancellationToken.IsCancellationRequested && !_captureLogCompleted)
				{
					EventMessenger.Messenger.Instance.Send(new CaptureLogEventArgs((int)(logCaptureTime - stopwatch.Elapsed).TotalSeconds));
					await Task.Delay(100, cancellationToken);
				}
			}
			catch (Exception ex)
			{
				Log.Error("Stopwatch error", ex);
			}
			finally
			{
				stopwatch.Stop();
			}
		}

		private async Task OnCaptureDumpCommand(CancellationToken cancellationToken)
		{
			// Unlike the log capture, this path runs no countdown and does not touch
			// _captureLogCompleted.
			Model.DumpCaptureDir = Settings.Default.LogCaptureDumpDir;
			if (string.IsNullOrEmpty(Model.DumpCaptureDir))
			{
				Model.DumpCaptureDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}
			try
			{
				Directory.CreateDirectory(Model.DumpCaptureDir);
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Can't create directory. {0}", ex);
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Can't create directory"));
				return;
			}

			var dumpExport = new DumpExport(_currentDevice.FmType, _currentDevice.Imei, Model.DumpCaptureDir);
			try
			{
				Directory.CreateDirectory(dumpExport.OutputDirectory);
			}
			catch (Exception ex)
			{
				Log.ErrorFormat("Can't create output directory. {0}", ex);
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Can't create directory"));
				return;
			}

			EventMessenger.Messenger.Instance.Send(CommandExecutionNotificationEventArgs.DumpCapture(CaptureDumpCommand));
			// The dump is captured straight into the working folder, which is then zipped with the
			// configuration.
			var captureResult = await _commandExecutor.CaptureDump(dumpExport.OutputDirectory, cancellationToken);
			if (captureResult.IsSuccess)
			{
				var configurationResult = _configurationProvider.Provide();
				await _commandExecutor.OnStoreConfigurationToFileAsyncCommand(configurationResult, dumpExport.CfgPath, cancellationToken);
				FileStore.Instance.CompressFolder(dumpExport.ZipPath, null, dumpExport.OutputDirectory);
				// Deletion goes through the retrying helper rather than a single Directory.Delete.
				await TryDeleteTempFolder(cancellationToken, dumpExport);
				EventMessenger.Messenger.Instance.Send(new HideNotificationEventArgs());
				Model.ShowDumpOpen = true;
			}
			else
			{
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure(captureResult.Error));
				Model.ShowDumpOpen = false;
			}
		}

		/// <summary>
		/// Tries up to five deletes 20 ms apart and retries only on IOException, e.g. a file still
		/// held open. After the fifth failure it gives up silently and the folder remains. A
		/// successful delete breaks out before count is incremented. Other exceptions, or
		/// cancellation during the delay, propagate to the caller.
		/// </summary>
		private static async Task TryDeleteTempFolder(CancellationToken cancellationToken, DumpExport dumpExport)
		{
			var count = 1;
			while (count <= 5)
			{
				try
				{
					Directory.Delete(dumpExport.OutputDirectory, true);
					break;
				}
				catch (IOException ex)
				{
					Log.Error($"Cannot delete temporary folder. {ex}. Retry {count} out of {5}");
					await Task.Delay(20, cancellationToken);
				}
				count++;
			}
		}

		private async Task OnCaptureAccCommand(CancellationToken cancellationToken)
		{
			// Accelerometer captures use their own settings folder, with the same Documents
			// fallback.
			Model.AccCaptureDir = Settings.Default.AccCaptureDir;
			if (string.IsNullOrEmpty(Model.AccCaptureDir))
			{
				Model.AccCaptureDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			}

			try
			{
				Directory.CreateDirectory(Model.AccCaptureDir);
			}
			catch (Exception)
			{
				Log.Error("Can't create directory");
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Can't create directory"));
				return;
			}
			// Cleared before the try so the finally below ends the countdown on every exit,
			// including the early failure returns.
			_captureLogCompleted = false;
			try
			{
				EventMessenger.Messenger.Instance.Send(CommandExecutionNotificationEventArgs.AccCapture(CaptureAccCommand));
				// This setting is seconds; the same raw value goes to the device and drives the
				// local countdown and wait.
				var captureTime = TimeSpan.FromSeconds(Settings.Default.AccCaptureTime);
				Countdown(captureTime, cancellationToken);
				var startCaptureResult = await _commandExecutor.StartCaptureAcc(Settings.Default.AccCaptureTime, cancellationToken);
				if (startCaptureResult.IsFailure)
				{
					EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure(startCaptureResult.Error));
					return;
				}
				try
				{
					// The view model waits out the capture time itself. A cancelled wait is caught
					// and logged, so StopCaptureAcc below still runs.
					await Task.Delay(captureTime, cancellationToken);
				}
				catch (Exception ex)
				{
					Log.Error("Acc capture canceled", ex);
				}
				// Called without the token, so stopping is attempted even after cancellation.
				var stopCaptureResult = await _commandExecutor.StopCaptureAcc();
				if (stopCaptureResult.IsFailure)
				{
					EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure(stopCaptureResult.Error));
					return;
				}
				// Data goes straight into the chosen folder; no zip or configuration file is
				// produced for this capture.
				var saveResult = await _commandExecutor.UploadAccData(Model.AccCaptureDir);
				if (saveResult.IsFailure)
				{
					EventMessenger.Messenger.Instance.Send(new MessageNotificationEventArgs(NotificationType.Failure, "Failed to save accelerometer data"));
					return;
				}
				Model.ShowAccOpen = true;
				EventMessenger.Messenger.Instance.Send(new HideNotificationEventArgs());
			}
			finally
			{
				_captureLogCompleted = true;
			}
		}

		private async Task OnToggleDoutState(int id, CancellationToken cancellationToken)
		{
			// An unknown id yields null, and a null or any other state matches no case, so nothing
			// happens.
			var clickedDout = Model.Douts.FirstOrDefault(x => x.Id == id);
			switch (clickedDout?.State)
			{
				case DoutState.ON:
					// The shown state is flipped first, then the matching command is sent for the
					// same id.
					clickedDout.State = DoutState.OFF;
					await _commandExecutor.ToggleOffDout(id, cancellationToken);
					break;
				case DoutState.OFF:
					clickedDout.State = DoutState.ON;
					await _commandExecutor.ToggleOnDout(id, cancellationToken);
					break;
			}
		}

		private async Task OnOpenAccDir(CancellationToken cancellationToken)
		{
			try
			{
				// Opens the folder through the shell; any failure, such as a missing folder, is
				// only logged.
				Process.Start(new ProcessStartInfo(Model.AccCaptureDir) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				Log.Error("Can't open directory: " + Model.AccCaptureDir, ex);
			}
		}

		private async Task OnOpenDumpDir(CancellationToken cancellationToken)
		{
			try
			{
				// Same shell-open pattern, for the dump folder.
				Process.Start(new ProcessStartInfo(Model.DumpCaptureDir) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				Log.Error("Can't open directory: " + Model.DumpCaptureDir, ex);
			}
		}

		private async Task OnOpenLogDir(CancellationToken cancellationToken)
		{
			try
			{
				// Same shell-open pattern, for the log folder.
				Process.Start(new ProcessStartInfo(Model.LogCaptureDir) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				Log.Error("Can't open directory: " + Model.LogCaptureDir, ex);
			}
		}

		private async Task OnAddRow(CancellationToken cancellationToken)
		{
			// Rows can grow without limit; only removal and clearing enforce the four-row minimum.
			Model.LlsMeasurements.Add(new LlsMeasurement());
		}

		private async Task OnClearRows(CancellationToken cancellationToken)
		{
			Model.LlsMeasurements.Clear();
			Model.LlsMeasurements.Add(new LlsMeasurement());
			Model.LlsMeasurements.Add(new LlsMeasurement());
			Model.LlsMeasurements.Add(new LlsMeasurement());
			Model.LlsMeasurements.Add(new LlsMeasurement());
		}

		private async Task OnRemoveRow(LlsMeasurement llsMeasurement, CancellationToken cancellationToken)
		{
			// Keeps at least four rows: removing from four leaves three, and a blank row is
			// appended; removing from five leaves four. A row not in the list leaves the count
			// unchanged.
			Model.LlsMeasurements.Remove(llsMeasurement);
			if (Model.LlsMeasurements.Count < 4)
			{
				Model.LlsMeasurements.Add(new LlsMeasurement());
			}
		}

		private async Task OnMeasureLlsCommand(LlsMeasurement llsMeasurement, CancellationToken cancellationToken)
		{
			// The selected sensor's Id decides which IO entry is read, so nothing is requested
			// without one.
			if (Model.SelectedSensor == null)
			{
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure("LLS sensor not selected"));
				return;
			}
			var getIoStatus = await _commandExecutor.OnGetIoStatus(cancellationToken);
			if (getIoStatus.IsFailure)
			{
				Log.ErrorFormat("Failed to get response: {0}", getIoStatus.Error);
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Failed to get data"));
				return;
			}
			// Entries with a null key or value are dropped before matching.
			var defined = getIoStatus.Value.Where(responseValue => responseValue.Key != null).Where(responseValue => responseValue.Value != null);
			foreach (var responseValue in defined)
			{
				// Keys are compared by their text parsed as int; e.g. key 12 matches a selected
				// sensor with Id 12, and non-numeric keys are skipped.
				if (int.TryParse(responseValue.Key.ToString(), out var key))
				{
					if (key != Model.SelectedSensor.Id)
					{
						continue;
					}
					// The matched value is cast directly, so anything other than StatusData would
					// throw InvalidCastException.
					var statusData = (StatusData)responseValue.Value;
					// Parsed with the current culture. On success the row's device reading is set
					// and the coefficients are recomputed; if no entry matches or parses, the row
					// is left unchanged with no message.
					if (double.TryParse(statusData.ConvertedValue.ToString(), out var value))
					{
						llsMeasurement.DeviceValue = value;
						await OnCalculateLlsPolynom(cancellationToken);
						return;
					}
				}
			}
		}

		private async Task OnCalculateLlsPolynom(CancellationToken cancellationToken)
		{
			// Both arrays follow row order, so the i-th user value pairs with the i-th device
			// value.
			var user = Model.LlsMeasurements.Select(x => x.UserValue).ToArray();
			var device = Model.LlsMeasurements.Select(x => x.DeviceValue).ToArray();
			bool result = MathHelpers.CalculatePolynomial(user, device, out double a0, out double a1, out double a2, out double a3);
			// When the calculation reports failure, the previous coefficients stay on the model.
			if (!result)
			{
				return;
			}
			Model.A0Coefficient = a0;
			Model.A1Coefficient = a1;
			Model.A2Coefficient = a2;
			Model.A3Coefficient = a3;
		}

		private async Task OnExportLlsDataCommand(CancellationToken cancellationToken)
		{
			// Recomputed first so the exported coefficients match the current rows.
			await OnCalculateLlsPolynom(cancellationToken);
			var stringBuilder = new StringBuilder();
			// Invariant formatting keeps '.' as the decimal separator whatever the locale, e.g.
			// "a1, 0.5", so the comma stays only a field separator.
			stringBuilder.AppendLine(FormattableString.Invariant($"a0, {Model.A0Coefficient}"));
			stringBuilder.AppendLine(FormattableString.Invariant($"a1, {Model.A1Coefficient}"));
			stringBuilder.AppendLine(FormattableString.Invariant($"a2, {Model.A2Coefficient}"));
			stringBuilder.AppendLine(FormattableString.Invariant($"a3, {Model.A3Coefficient}"));
			// Two blank lines separate the coefficient block from the row pairs below.
			stringBuilder.AppendLine();
			stringBuilder.AppendLine();
			foreach (var llsMeasurement in Model.LlsMeasurements)
			{
				stringBuilder.AppendLine(FormattableString.Invariant($"{llsMeasurement.UserValue}, {llsMeasurement.DeviceValue}"));
			}
			var saveFileDialog = new SaveFileDialog { InitialDirectory = AppDomain.CurrentDomain.BaseDirectory, Filter = "CSV (*.csv)|*.csv" };
			var result = saveFileDialog.ShowDialog();
			// ShowDialog returns null or false when the user cancels; nothing is written then.
			if(result == null || result.Value == false)
			{
				return;
			}
			var fileSaveResult = FileStore.Instance.Save(saveFileDialog.FileName, stringBuilder);
			if (fileSaveResult == false)
			{
				EventMessenger.Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Failed to save data"));
			}
		}

		public void UpdateLlsSensors(System.Collections.Generic.ICollection<LlsSensor> llsSensors)
		{
			var selectedSensorIndex = Model.SelectedSensorIndex;
			Model.LlsSensors = llsSensors;
			// Keeps the previous selection index if it is still in range, otherwise resets to 0:
			// index 2 survives a list of 3, index 3 does not, and an empty list gives 0.
			Model.SelectedSensorIndex = llsSensors.Count <= selectedSensorIndex ? 0 : selectedSensorIndex;
		}
	}
}
