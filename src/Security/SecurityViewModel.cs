/*
 * Drives the device's security settings. It runs PIN operations for two SIM slots, sets, changes
 * and removes the device keyword, and uploads, downloads and deletes certificate files, each
 * exposed as an AsyncCommand. A background loop, InfiniteScan, polls the device through the
 * command executor every few seconds and refreshes the SIM models, keyword status and certificate
 * list. OnChangedInit starts that loop and OnChangeCleanup cancels it through the shared
 * _cancellationTokenSource. Each SIM PIN command cancels the loop, disables the main view, runs
 * the operation and then restarts polling. Keyword and PIN results appear as flags and messages on
 * the models, while certificate operations report through Messenger notifications.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using FMB.Configurator.Properties;
using FMB.Portation;
using log4net;
using Microsoft.Win32;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using Teltonika.Wpf.Localization;
using UI.Core;
using UI.Core.Communication;
using UI.Core.Communication.Events.Notification;
using UI.Core.Communication.Models.FileManagement;
using UI.Core.Conventions;
using UI.Core.DeviceDataExport;
using UI.Core.Device;
using UI.Core.EventMessenger;
using UI.Core.Helpers;
using DeviceInfo = UI.Core.Communication.DeviceInfo;

namespace FMB.Configurator.Security
{
    /// <summary>
    /// Holds one SimPinModel per SIM slot plus a CurrentSimPinModel that points at whichever of the
    /// two the device last reported as active. UpdateStatus is the only place that re-points it at
    /// run time.
    /// </summary>
    public class SecurityViewModel : ViewModel
    {
        /// <summary>
        /// The PIN commands' can-execute checks pick the active slot from the Active flags, while
        /// their handlers read CurrentSimPinModel. UpdateStatus sets both together, which keeps the
        /// two in step.
        /// </summary>
        public AsyncCommand EnterPinAsyncCommand { get; private set; }
        public AsyncCommand EnablePinProtectionAsyncCommand { get; private set; }
        public AsyncCommand DisablePinProtectionAsyncCommand { get; private set; }
        public AsyncCommand ChangePinAsyncCommand { get; private set; }
        public AsyncCommand ToggleActiveSimAsyncCommand { get; private set; }
        public AsyncCommand SetKeywordAsyncCommand { get; private set; }
        public AsyncCommand RemoveKeywordAsyncCommand { get; private set; }
        public AsyncCommand ChangeKeywordAsyncCommand { get; private set; }
        public AsyncCommand UploadCertificateFilesAsyncCommand { get; set; }
        public AsyncCommand DownloadCertificateFilesAsyncCommand { get; set; }
        public AsyncCommand DeleteCertificateFilesAsyncCommand { get; set; }
        
        /// <summary>
        /// The logger is named after the declaring type, found by reflection on the current method.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        
        /// <summary>
        /// Cancels the running InfiniteScan loop. It is replaced with a new source whenever polling
        /// restarts. It stays null until OnChangedInit runs, and SimPinOperation and
        /// OnChangeCleanup call Cancel on it without a null check, so OnChangedInit must come
        /// first.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// The executor found in the resource locator under "CommandExecutor". Every device request
        /// in this class goes through it.
        /// </summary>
        private IDeviceInfo _commandExecutor;
        /// <summary>
        /// Only set in RunTimeConstructor. It supplies the device type and IMEI for certificate
        /// exports, and the feature flags that decide whether InfiniteScan lists certificates.
        /// </summary>
        private CurrentDevice _currentDevice;
        private SimPinModel _currentSimPinModel;
        private SimPinModel _sim1Model;
        private KeywordModel _keywordModel;
        private SimPinModel _sim2Model;
        private CertificateFilesModel _certificateFileModel;

        /// <summary>
        /// Builds the commands and wires keyword events. The models they read are only created
        /// later, in RunTimeConstructor or DesignTimeConstructor, so the can-execute lambdas must
        /// not be evaluated before one of those has run.
        /// </summary>
        public SecurityViewModel()
        {
            EnterPinAsyncCommand = new AsyncCommand(OnEnterPinAsyncCommand, EnterPinCanExecute);
            EnablePinProtectionAsyncCommand = new AsyncCommand(OnEnablePinProtectionAsyncCommand, EnablePinCanExecute);
            DisablePinProtectionAsyncCommand = new AsyncCommand(OnDisablePinProtectionAsyncCommand, DisablePinCanExecute);
            ChangePinAsyncCommand = new AsyncCommand(OnChangePinAsyncCommand, ChangePinCanExecute);
            ToggleActiveSimAsyncCommand = new AsyncCommand(OnToggleActiveSimAsyncCommand);
            SetKeywordAsyncCommand = new AsyncCommand(OnSetKeywordAsyncCommand, () => KeywordModel.SetKeywordValid);
            RemoveKeywordAsyncCommand = new AsyncCommand(OnRemoveKeywordAsyncCommand, () => !string.IsNullOrEmpty(KeywordModel.RemoveKeyword));
            ChangeKeywordAsyncCommand = new AsyncCommand(OnChangeKeywordAsyncCommand, () => KeywordModel.ChangeNewKeywordValid && KeywordModel.ChangeOldKeywordValid);
            UploadCertificateFilesAsyncCommand = new AsyncCommand(OnUploadCertificateFiles);
            DownloadCertificateFilesAsyncCommand = new AsyncCommand(OnDownloadCertificateFiles, CanDownloadOrDeleteFiles);
            DeleteCertificateFilesAsyncCommand = new AsyncCommand(OnDeleteCertificateFiles, CanDownloadOrDeleteFiles);

            // Removes whatever is registered under this type's key before subscribing. Keyword
            // events raised elsewhere then go through AfterSetKeyword and AfterChangeKeyword, the
            // same handlers the commands' own success paths use.
            Messenger.Instance.UnSubscribe<KeywordSetEventArgs>(GetType());
            Messenger.Instance.UnSubscribe<KeywordChangedEventArgs>(GetType());

            Messenger.Instance.Subscribe<KeywordSetEventArgs>(GetType(), x =>
            {
                AfterSetKeyword(x.KeywordInfo);
            });
            Messenger.Instance.Subscribe<KeywordChangedEventArgs>(GetType(), x =>
            {
                AfterChangeKeyword(x.KeywordInfo);
            });
        }
        
        public override void RunTimeConstructor()
        {
            // The executor is looked up by the concrete CommandExecutor type but stored as
            // IDeviceInfo. All later calls go through that interface.
            _commandExecutor = ResourceLocator.Find<CommandExecutor>("CommandExecutor");
            _currentDevice = ResourceLocator.Find<CurrentDevice>("CurrentDevice");
            Sim1Model = new SimPinModel(1);
            Sim2Model = new SimPinModel(2);
            KeywordModel = new KeywordModel();
            // CertificateFilesModel is only created here. The download and delete can-execute
            // checks dereference it, so those commands depend on the run-time path having run.
            CertificateFilesModel = new CertificateFilesModel();
        }

        /// <summary>
        /// Fills both SIM models and the keyword model with fixed sample values so the view has
        /// something to show in a designer. It creates no CertificateFilesModel and looks up no
        /// current device.
        /// </summary>
        public override void DesignTimeConstructor()
        {
            _commandExecutor = ResourceLocator.Find<CommandExecutor>("CommandExecutor");
            Sim1Model = new SimPinModel(1);
            Sim2Model = new SimPinModel(2);
            KeywordModel = new KeywordModel();
            

            Sim1Model.SimStatus = SimStatus.PinNeed;
            Sim1Model.EnterPin = "rrrr";
            Sim1Model.EnablePin = "5555";
            Sim1Model.Active = true;
            Sim1Model.ShowError = true;
            Sim1Model.Message = "Error";
            Sim1Model.RetryLeft = 2;
            Sim2Model.Active = false;
            Sim2Model.SimStatus = SimStatus.Absent;
            Sim2Model.EnterPin = "rrrr";
            Sim2Model.EnablePin = "5555";
            Sim2Model.Active = false;
            Sim2Model.ShowError = true;
            Sim2Model.Message = "Error";
            Sim2Model.RetryLeft = 2;
            // Mirrors what UpdateStatus would produce when the device reports SIM 1 as active.
            CurrentSimPinModel = Sim1Model;
            
            KeywordModel.KeywordSupported = true;
        }

        public SimPinModel CurrentSimPinModel
        {
            get { return _currentSimPinModel; }
            set { SetProperty(ref _currentSimPinModel, value); }
        }
        
        public SimPinModel Sim1Model
        {
            get { return _sim1Model; }
            set { SetProperty(ref _sim1Model, value); }
        }

        public SimPinModel Sim2Model
        {
            get { return _sim2Model; }
            set { SetProperty(ref _sim2Model, value); }
        }

        public KeywordModel KeywordModel
        {
            get { return _keywordModel; }
            set { SetProperty(ref _keywordModel, value); }
        }

        public CertificateFilesModel CertificateFilesModel
        {
            get { return _certificateFileModel; }
            set { SetProperty(ref _certificateFileModel, value); }
        }

        /// <summary>
        /// Enables Enter PIN only when a slot is active, its entry box is not empty, and more than
        /// one retry is left. For example, RetryLeft 2 allows the command, while RetryLeft 1 or 0
        /// disables it. Sim1Model wins if both are flagged active.
        /// </summary>
        private bool EnterPinCanExecute()
        {
            SimPinModel modelForCurrentSim;
            if (Sim1Model.Active)
                modelForCurrentSim = Sim1Model;
            else if (Sim2Model.Active)
                modelForCurrentSim = Sim2Model;
            else
                return false;
            return !String.IsNullOrEmpty(modelForCurrentSim.EnterPin) && modelForCurrentSim.RetryLeft > 1;
        }

        /// <summary>
        /// Same slot selection and retry rule as EnterPinCanExecute, applied to the
        /// enable-protection PIN box.
        /// </summary>
        private bool EnablePinCanExecute()
        {
            SimPinModel modelForCurrentSim;
            if (Sim1Model.Active)
                modelForCurrentSim = Sim1Model;
            else if (Sim2Model.Active)
                modelForCurrentSim = Sim2Model;
            else
                return false;
            return !String.IsNullOrEmpty(modelForCurrentSim.EnablePin) && modelForCurrentSim.RetryLeft > 1;
        }

        /// <summary>
        /// Same slot selection and retry rule, applied to the disable-protection PIN box.
        /// </summary>
        private bool DisablePinCanExecute()
        {
            SimPinModel modelForCurrentSim;
            if (Sim1Model.Active)
                modelForCurrentSim = Sim1Model;
            else if (Sim2Model.Active)
                modelForCurrentSim = Sim2Model;
            else
                return false;
            return !String.IsNullOrEmpty(modelForCurrentSim.DisablePin) && modelForCurrentSim.RetryLeft > 1;
        }

        /// <summary>
        /// Requires both change-PIN boxes to be filled, besides the usual active slot and more than
        /// one retry left. Whether the two values must match is not checked here.
        /// </summary>
        private bool ChangePinCanExecute()
        {
            SimPinModel modelForCurrentSim;
            if (Sim1Model.Active)
                modelForCurrentSim = Sim1Model;
            else if (Sim2Model.Active)
                modelForCurrentSim = Sim2Model;
            else
                return false;
            return !String.IsNullOrEmpty(modelForCurrentSim.ChangePin1) &&
                   !String.IsNullOrEmpty(modelForCurrentSim.ChangePin2) &&
                   modelForCurrentSim.RetryLeft > 1;
        }

        /// <summary>
        /// Download and delete stay disabled until the list has been populated by InfiniteScan and
        /// at least one entry is checked.
        /// </summary>
        private bool CanDownloadOrDeleteFiles()
        {
            return CertificateFilesModel.CertificatesInDevice != null &&
                   CertificateFilesModel.CertificatesInDevice.Any(file => file.IsChecked);
        }
        
        /// <summary>
        /// Reset runs before the request so that no message from an earlier attempt stays on screen
        /// while this one is in flight.
        /// </summary>
        private async Task OnSetKeywordAsyncCommand(CancellationToken cancellationToken)
        {
            KeywordModel.Reset();

            // A failed Result, meaning no usable answer from the executor, shows the generic
            // unknown-error text. A delivered answer goes to AfterSetKeyword, which decides
            // between success and failure from the device's own ResultSuccess flag.
            await _commandExecutor.SetKeyword(KeywordModel.SetKeywordText, KeywordModel.SetKeywordTextRepeat, cancellationToken)
                                               .OnSuccess(AfterSetKeyword)
                                               .OnFailure(() =>
            {
                KeywordModel.ShowError = true;
                KeywordModel.Message = LanguageDictionary.Current.Translate("label.unknown_error", null, "Unknown error");
            });
        }

        /// <summary>
        /// Shared by the set command and the KeywordSetEventArgs subscription. It shows the
        /// outcome, copies the device's authorization, lock, secured and retry state into the
        /// model, and clears both input boxes whatever the outcome.
        /// </summary>
        private void AfterSetKeyword(KeywordInfo info)
        {
            if (info.ResultSuccess)
            {
                KeywordModel.ShowSuccess = true;
                KeywordModel.Message = LanguageDictionary.Current.Translate("label.keyword_set", null, "Keyword set");
            }
            else
            {
                KeywordModel.ShowError = true;
                KeywordModel.Message = LanguageDictionary.Current.Translate("label.failed_to_set_keyword", null, "Failed to set keyword");
            }
            KeywordModel.IsAuthorized   = info.IsAuthorized;
            KeywordModel.IsLocked       = info.IsLocked;
            KeywordModel.IsSecured      = info.IsSecured;
            KeywordModel.RetryLeft      = info.RetryLeft;
            KeywordModel.SetKeywordText = string.Empty;
            KeywordModel.SetKeywordTextRepeat = string.Empty;
        }

        /// <summary>
        /// Removal takes two device calls. First the entered keyword is sent as both old and new
        /// value through ChangeKeyword. The remove request follows only when that call returns a
        /// Result and the device reports it as successful.
        /// </summary>
        private async Task OnRemoveKeywordAsyncCommand(CancellationToken cancellationToken)
        {
            KeywordModel.Reset();
            
            var changeKeywordResult = await _commandExecutor.ChangeKeyword(KeywordModel.RemoveKeyword, KeywordModel.RemoveKeyword, cancellationToken);
            // Either kind of first-step failure ends with the same remove-failed message, and the
            // keyword state on the model is left as it was.
            if (changeKeywordResult.IsFailure)
            {
                KeywordModel.ShowError = true;
                KeywordModel.Message = LanguageDictionary.Current.Translate("label.failed_to_remove_keyword", null, "Failed to remove keyword");
                return;
            }

            if (!changeKeywordResult.Value.ResultSuccess)
            {
                KeywordModel.ShowError = true;
                KeywordModel.Message = LanguageDictionary.Current.Translate("label.failed_to_remove_keyword", null, "Failed to remove keyword");
                return;
            }
            
            // Here the device's answer decides between success and failure. Only a failed Result
            // from the executor falls back to the unknown-error text. The remove box is cleared
            // only when an answer arrived.
            await _commandExecutor.RemoveKeyword(cancellationToken).OnSuccess((KeywordInfo info) =>
            {
                if (info.ResultSuccess)
                {
                    KeywordModel.ShowSuccess = true;
                    KeywordModel.Message = LanguageDictionary.Current.Translate("label.keyword_removed", null, "Keyword removed");
                }
                else
                {
                    KeywordModel.ShowError = true;
                    KeywordModel.Message = LanguageDictionary.Current.Translate("label.failed_to_remove_keyword", null, "Failed to remove keyword");
                }
                KeywordModel.IsAuthorized       = info.IsAuthorized;
                KeywordModel.IsLocked           = info.IsLocked;
                KeywordModel.IsSecured          = info.IsSecured;
                KeywordModel.RetryLeft          = info.RetryLeft;
                KeywordModel.RemoveKeyword      = string.Empty;
            }).OnFailure(() =>
            {
                KeywordModel.ShowError = true;
                KeywordModel.Message = LanguageDictionary.Current.Translate("label.unknown_error", null, "Unknown error");
            });
        }

        /// <summary>
        /// Follows the same pattern as the set command. Reset clears the old message,
        /// AfterChangeKeyword handles any device answer, and a failed Result shows the
        /// unknown-error text.
        /// </summary>
        private async Task OnChangeKeywordAsyncCommand(CancellationToken cancellationToken)
        {
            KeywordModel.Reset();
            
            await _commandExecutor.ChangeKeyword(KeywordModel.ChangeOldKeyword, KeywordModel.ChangeNewKeyword, cancellationToken)
                                               .OnSuccess(AfterChangeKeyword)
                                               .OnFailure(() =>
                                               {
                                                   KeywordModel.ShowError = true;
                                                   KeywordModel.Message = LanguageDictionary.Current.Translate("label.unknown_error", null, "Unknown error");
                                               });
        }

        /// <summary>
        /// Shared by the change command and the KeywordChangedEventArgs subscription. It sets the
        /// outcome message, refreshes the keyword state, and empties both the old and new keyword
        /// boxes.
        /// </summary>
        private void AfterChangeKeyword(KeywordInfo info)
        {
            if (info.ResultSuccess)
            {
                KeywordModel.ShowSuccess = true;
                KeywordModel.Message     = LanguageDictionary.Current.Translate("label.keyword_changed", null, "Keyword changed");
            }
            else
            {
                KeywordModel.ShowError = true;
                KeywordModel.Message   = LanguageDictionary.Current.Translate("label.failed_to_change_keyword", null, "Failed to change keyword");
            }
            KeywordModel.IsAuthorized    = info.IsAuthorized;
            KeywordModel.IsLocked        = info.IsLocked;
            KeywordModel.IsSecured       = info.IsSecured;
            KeywordModel.RetryLeft       = info.RetryLeft;
            KeywordModel.ChangeOldKeyword = string.Empty;
            KeywordModel.ChangeNewKeyword = string.Empty;
        }

        /// <summary>
        /// Toggling needs no PIN, so both PIN arguments are null. The switch to the other slot
        /// shows up later, when UpdateStatus reads the device's new ActiveSim.
        /// </summary>
        private async Task OnToggleActiveSimAsyncCommand(CancellationToken cancellationToken)
        {
            await SimPinOperation(SimPinOperationCode.ToggleSim, null, null, cancellationToken);
        }

        private async Task OnChangePinAsyncCommand(CancellationToken cancellationToken)
        {
            await SimPinOperation(SimPinOperationCode.ChangePin, CurrentSimPinModel.ChangePin1, CurrentSimPinModel.ChangePin2, cancellationToken);
        }

        private async Task OnDisablePinProtectionAsyncCommand(CancellationToken cancellationToken)
        {
            await SimPinOperation(SimPinOperationCode.PinCodeDisable, CurrentSimPinModel.DisablePin, null, cancellationToken);
        }

        private async Task OnEnablePinProtectionAsyncCommand(CancellationToken cancellationToken)
        {
            await SimPinOperation(SimPinOperationCode.PinCodeEnable, CurrentSimPinModel.EnablePin, null, cancellationToken);
        }

        /// <summary>
        /// After the PIN is sent, the device may still report the SIM as Entering or Init. This
        /// loop polls until another status appears. A failed operation returns before any polling.
        /// </summary>
        private async Task OnEnterPinAsyncCommand(CancellationToken cancellationToken)
        {
            var result = await SimPinOperation(SimPinOperationCode.EnterPin, CurrentSimPinModel.EnterPin, null, cancellationToken);
            if (result.IsFailure)
                return;
            int counter = 0;
            // 150 rounds of at least 100 ms each give roughly 15 seconds plus the time of each
            // device-info call. Failed reads just use up a round.
            while (counter < 150)
            {
                counter++;
                // Task.Delay with this token throws once the command is cancelled, which ends the
                // polling early.
                await Task.Delay(100, cancellationToken);
                var deviceInfo = await _commandExecutor.OnGetDeviceInfo(cancellationToken);
                if (deviceInfo.IsFailure) continue;
                SimStatus status;
                // Reads the status of the slot this model represents, while lock and retry count
                // come from the device's active-SIM fields.
                if (CurrentSimPinModel.Sim == 1)
                    status = (SimStatus) deviceInfo.Value.Sim1Status;
                else
                    status = (SimStatus) deviceInfo.Value.Sim2Status;
                CurrentSimPinModel.SimStatus = status;
                CurrentSimPinModel.SimLockEnabled = deviceInfo.Value.ActiveSimLockEnabled;
                CurrentSimPinModel.RetryLeft = deviceInfo.Value.ActiveSimRetryLeft;
                // Any settled status, such as Ready or PinNeed, ends the loop. If 150 rounds pass
                // without one, the last polled values stay on the model.
                if (status != SimStatus.Entering && status != SimStatus.Init)
                    break;
            }
        }

        private async Task OnUploadCertificateFiles(CancellationToken cancellationToken)
        {
            Log.Info("Will be uploading certificate files to device");
            
            // Several files can be chosen at once. The filter admits .pem, .pem.crt and .key
            // files, and the dialog starts at the root of drive C.
            var openFileDialog = new OpenFileDialog()
            {
                Filter = "Certificate files (*.pem, *.pem.crt, *.key) | *.pem; *.pem.crt; *.key;",
                InitialDirectory = @"C:\",
                Title = "Select certificate files that will be uploaded to device",
                Multiselect = true
            };
            
            // ShowDialog returns a nullable bool. Comparing with false makes a cancelled dialog
            // end the command before any notification or upload.
            if (openFileDialog.ShowDialog() == false)
            {
                return;
            }

            // The notification carries the command itself, so listeners can tie the progress
            // display to this operation.
            Messenger.Instance.Send(CommandExecutionNotificationEventArgs.FilesUploading(UploadCertificateFilesAsyncCommand));
            
            // All selected paths go to the executor in one call. Any failure is reported once,
            // with the executor's error text.
            var result = await _commandExecutor.UploadCertificateFilesToDevice(openFileDialog.FileNames, cancellationToken);

            if (result.IsFailure)
            {
                Log.Error($"Failed to upload certificate files. {result.Error}");
                
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
                return;
            }
            Log.Info("Finished uploading certificate files");
            Messenger.Instance.Send(MessageNotificationEventArgs.Success("Certificate files were successfully uploaded to the device"));
        }

        private async Task OnDownloadCertificateFiles(CancellationToken cancellationToken)
        {
            Log.Info("Will be downloading selected certificate files.");

            // An empty setting falls back to a "Downloaded certificate files" folder under the
            // application base directory, and the result is stored on the model.
            CertificateFilesModel.DownloadedCertificateFilesSaveDir = string.IsNullOrEmpty(Settings.Default.DownloadedCertificatesSaveDir)
                ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Downloaded certificate files")
                : Settings.Default.DownloadedCertificatesSaveDir;
            
            // Materialized with ToList so that the set of paths sent to the device is fixed before
            // the directory work and the await.
            var certFilesToDownload = CertificateFilesModel.CertificatesInDevice.Where(file => file.IsChecked).Select(file => file.FullPath).ToList();

            try
            {
                // Directory.CreateDirectory succeeds when the folder already exists, so only real
                // failures, such as access or path errors, reach the catch block and stop the
                // command.
                Directory.CreateDirectory(CertificateFilesModel.DownloadedCertificateFilesSaveDir);
            }
            catch (Exception e)
            {
                Log.Error("Can't create directory", e);
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure($"Can't create directory. {e}"));
                return;
            }
        
            // The export object derives its output folder and zip path from the device type, IMEI
            // and save folder. The output folder is created separately, because the executor
            // writes the files into it.
            var certFilesExport = new CertificateFilesExport(_currentDevice.FmType, _currentDevice.Imei, CertificateFilesModel.DownloadedCertificateFilesSaveDir);

            try
            {
               Directory.CreateDirectory(certFilesExport.OutputDirectory);
            }
            catch (Exception e)
            {
                Log.Error("Can't create directory", e);
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure($"Can't create directory. {e}"));
                return;
            }

            Messenger.Instance.Send(CommandExecutionNotificationEventArgs.FilesDownloading(DownloadCertificateFilesAsyncCommand));
            var result = await _commandExecutor.DownloadCertificateFilesFromDevice(certFilesToDownload, certFilesExport.OutputDirectory, cancellationToken);

            if (result.IsSuccess)
            {
                // On success the downloaded files are zipped into ZipPath and the working folder
                // is deleted recursively, so only the archive is left in the save folder.
                FileStore.Instance.CompressFolder(certFilesExport.ZipPath, null, certFilesExport.OutputDirectory);
                Directory.Delete(certFilesExport.OutputDirectory, true);

                Log.Info("Selected certificate files were successfully downloaded");
                Messenger.Instance.Send(MessageNotificationEventArgs.Success("Selected files were successfully downloaded."));
            }
            else
            {
                // On failure the working folder is not removed, and any files already written
                // there stay on disk.
                Log.Error($"Failed to download selected certificate files. {result.Error}");
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
            }

        }

        private async Task OnDeleteCertificateFiles(CancellationToken cancellationToken)
        {
            Log.Info("Will be deleting selected certificate files");

            // This query is not materialized, so the checked entries are read when the executor
            // enumerates it.
            var certFilesToDelete = CertificateFilesModel.CertificatesInDevice.Where(file => file.IsChecked).Select(file => file.FullPath);

            Messenger.Instance.Send(CommandExecutionNotificationEventArgs.FilesDeleting(DeleteCertificateFilesAsyncCommand));
            
            var result = await _commandExecutor.DeleteFilesFromDevice(certFilesToDelete, cancellationToken);

            if (result.IsSuccess)
            {
                Log.Info("Selected certificate files were successfuly deleted");
                Messenger.Instance.Send(MessageNotificationEventArgs.Success("Selected files were successfully deleted"));
                // The local list is trimmed only after the device confirms the deletion. On
                // failure the entries and their check marks stay.
                UpdateModelAfterDeletion();
            }
            else
            {
                Log.Error($"Failed to delete selected certificate files. {result.Error}");
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
            }
        }

        /// <summary>
        /// Copies the checked entries into a list first, because removing items from the
        /// ObservableCollection while enumerating it would throw InvalidOperationException.
        /// </summary>
        private void UpdateModelAfterDeletion()
        {
            var checkedFiles = CertificateFilesModel.CertificatesInDevice.Where(file => file.IsChecked).ToList();
            
            foreach (var file in checkedFiles)
            {
                CertificateFilesModel.CertificatesInDevice.Remove(file);
            }
        }

        /// <summary>
        /// Common path for every SIM PIN command. It clears the previous message, stops background
        /// polling so it cannot overwrite the model mid-operation, and disables the main view. It
        /// then runs the operation, clears the PIN boxes, re-enables the view and restarts polling
        /// on a fresh token source.
        /// </summary>
        private async Task<Result> SimPinOperation(SimPinOperationCode operationCode, string currentPin, string newPin, CancellationToken cancellationToken)
        {
            // Returns before any state is touched when no active SIM has been seen yet, meaning
            // UpdateStatus has never run.
            if (CurrentSimPinModel == null)
                return Result.Fail("Sim is not active");
            ResetCurrentSimPinModelInfo();
            // Cancels the token of the running InfiniteScan. A loop waiting in its delays ends
            // through its catch-and-break. The request it is making still uses the old token.
            _cancellationTokenSource.Cancel();
            var mainViewModel = ResourceLocator.Find<ViewModelLocator>("ViewModelLocator").MainViewModel;
            mainViewModel.IsEnabled = false;
            _cancellationTokenSource = new CancellationTokenSource();
            // The executor call uses the command's own token, not the new source. Cancelling
            // polling therefore does not cancel this operation.
            var result = await _commandExecutor.OnSimPinOperationAsyncCommand(operationCode, currentPin, newPin, cancellationToken)
                                        .OnFailure(() =>
                                        {
                                            CurrentSimPinModel.Message = LanguageDictionary.Current.Translate("label.internal_error", null, "Internal error");
                                            CurrentSimPinModel.ShowError = true;
                                        })
                                        .OnSuccess(async (SimOperationInfo info) => await AfterSimPinOperationAsync(info, cancellationToken));
            // Only the enable, disable and change boxes are cleared here. The Enter PIN box keeps
            // its text.
            ClearCurrentSimPinModelTextBoxes();
            mainViewModel.IsEnabled = true;
            // Not awaited. Polling runs on in the background on the new token while this method
            // returns.
            InfiniteScan(_cancellationTokenSource.Token);
            // The operation's failure is passed through unchanged, and any success is turned into
            // a plain Result.Ok. OnEnterPinAsyncCommand uses this to decide whether to poll.
            return result.IsFailure ? result : Result.Ok();
        }

        private async Task<Result> AfterSimPinOperationAsync(SimOperationInfo info, CancellationToken cancellationToken)
        {
            // A toggle makes the other SIM current in UpdateStatus, so the success is shown on the
            // model that got the text.
            var simPinModel = CurrentSimPinModel;
            // The device's result text is shown on the model that was current before the
            // operation, whether it succeeded or not.
            CurrentSimPinModel.Message = info.Result;
            if (info.Success)
            {
                // Waits a second before re-reading so the device can apply the change. If the read
                // fails, the method returns a failure and no success flag is set.
                await Task.Delay(1000, cancellationToken);
                var deviceInfo = await _commandExecutor.OnGetDeviceInfo(cancellationToken);
                if (deviceInfo.IsFailure)
                    return Result.Fail("Failed to get device info.");
                UpdateStatus(deviceInfo);
                simPinModel.ShowSuccess = true;
            }
            else
                CurrentSimPinModel.ShowError = true;

            return Result.Ok();
        }

        /// <summary>
        /// Clears only the current slot's message state. OnChangedInit clears both slots.
        /// </summary>
        private void ResetCurrentSimPinModelInfo()
        {
            CurrentSimPinModel.ShowError = false;
            CurrentSimPinModel.ShowSuccess = false;
            CurrentSimPinModel.Message = null;
        }
        
        private void ClearCurrentSimPinModelTextBoxes()
        {
            CurrentSimPinModel.EnablePin = String.Empty;
            CurrentSimPinModel.DisablePin = String.Empty;
            CurrentSimPinModel.ChangePin1 = String.Empty;
            CurrentSimPinModel.ChangePin2 = String.Empty;
        }

        /// <summary>
        /// Runs when the view becomes current. It hides leftover messages on both slots and starts
        /// polling only when no scan token exists or the last one was cancelled. This keeps a
        /// second loop from starting while one is still running.
        /// </summary>
        public override void OnChangedInit()
        {
            Sim1Model.ShowError = false;
            Sim1Model.ShowSuccess = false;
            Sim1Model.Message = null;
            Sim2Model.ShowError = false;
            Sim2Model.ShowSuccess = false;
            Sim2Model.Message = null;
            if (_cancellationTokenSource == null || (_cancellationTokenSource != null && _cancellationTokenSource.IsCancellationRequested))
            {
                _cancellationTokenSource = new CancellationTokenSource();
                InfiniteScan(_cancellationTokenSource.Token);
            }
        }

        /// <summary>
        /// Stops the background scan. The loop notices at its next delay or its while check.
        /// </summary>
        public override void OnChangeCleanup()
        {
            _cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Polls until its token is cancelled. Each round reads device info, refreshes SIM state,
        /// refreshes keyword status when the device supports keywords, and refreshes the
        /// certificate list when the device has the FileManagement feature. It then waits about
        /// five seconds.
        /// </summary>
        private async Task InfiniteScan(CancellationToken cancellationToken)
        {
            Log.Info("Retrieving device info (security tab).");
            while (!cancellationToken.IsCancellationRequested)
            {
                var deviceInfo = await _commandExecutor.OnGetDeviceInfo(cancellationToken);
                // A failed read waits 30 seconds before retrying. Cancellation during that wait
                // throws OperationCanceledException, which is caught and ends the loop.
                if (deviceInfo.IsFailure)
                {
                    Log.Error("Failed to retrieve device info (security tab). Retrying in 30 seconds");
                    
                    try
                    {
                        await Task.Delay(30000, cancellationToken);
                    }
                    catch (Exception e)
                    {
                        Log.Error("Security error.", e);
                        break;
                    }

                    continue;
                }

                UpdateStatus(deviceInfo);
                
                // The device's own flag decides whether keyword status is requested. A failed
                // keyword request is ignored, and the model keeps its previous keyword state.
                KeywordModel.KeywordSupported = deviceInfo.Value.KeywordSupported;
                if (KeywordModel.KeywordSupported)
                {
                    await _commandExecutor.GetKeywordStatus(cancellationToken).OnSuccess(keywordInfo =>
                    {
                        KeywordModel.IsAuthorized    = keywordInfo.IsAuthorized;
                        KeywordModel.IsLocked        = keywordInfo.IsLocked;
                        KeywordModel.IsSecured       = keywordInfo.IsSecured;
                        KeywordModel.RetryLeft       = keywordInfo.RetryLeft;
                    });
                }
                
                // HasFlag checks the device's status-protocol features. Devices without file
                // management never have their certificate list populated, so download and delete
                // stay disabled.
                if (_currentDevice.StatusProtocolFeatures.HasFlag(StatusProtocolFeatures.FileManagement) )
                {
                    Log.Info("Trying to list existing certificate files that are in device");
                    
                    var certListResult =
                        await _commandExecutor.ListExistingCertificateFiles(cancellationToken);

                    if (certListResult.IsFailure)
                    {
                        Log.Error("Failed");
                        // ContinueWith swallows the cancellation, so the loop goes on to the while
                        // check instead of breaking.
                        await Task.Delay(30000, cancellationToken).ContinueWith(task => { Log.Info("Canceled during execution");});
                        continue;
                    }

                    // The collection is replaced only when the device's path list differs from the
                    // current one. An unchanged list keeps the existing items, and with them
                    // whatever the user has checked.
                    if (AreModelAndResultEqual(certListResult.Value.Select(file => file.Path)) == false)
                    {
                        CertificateFilesModel.CertificatesInDevice = PopulateCertFileModel(certListResult.Value);    
                    }
                    
                }
                

                try
                {
                    // Five one-second delays make up the pause between rounds. Cancellation during
                    // any of them throws and ends the loop through the catch block.
                    for (int i = 0; i < 5; i++)
                    {
                        await Task.Delay(1000, cancellationToken);
                    }
                    
                }
                catch (Exception e)
                {
                    Log.Error("Security error.", e);
                    break;
                }
            }
        }

        /// <summary>
        /// Expects a successful Result, because Value is read without a check. Both callers return
        /// or skip on IsFailure first.
        /// </summary>
        private void UpdateStatus(Result<DeviceInfo> deviceInfo)
        {
            Sim1Model.SimStatus = (SimStatus) deviceInfo.Value.Sim1Status;
            Sim2Model.SimStatus = (SimStatus) deviceInfo.Value.Sim2Status;
            // The previously current slot is cleared first, so that when the active SIM switches,
            // the old slot does not keep its stale retry count or lock flag.
            if (CurrentSimPinModel != null)
            {
                CurrentSimPinModel.Active = false;
                CurrentSimPinModel.RetryLeft = 0;
                CurrentSimPinModel.SimLockEnabled = false;
            }
            // ActiveSim 0 means SIM 1, and any other value selects SIM 2. For example, ActiveSim 1
            // marks Sim2Model active, gives it the device's retry count and lock state, and makes
            // it CurrentSimPinModel.
            if (deviceInfo.Value.ActiveSim == 0)
            {
                Sim1Model.Active = true;
                Sim1Model.RetryLeft = deviceInfo.Value.ActiveSimRetryLeft;
                Sim1Model.SimLockEnabled = deviceInfo.Value.ActiveSimLockEnabled;
                CurrentSimPinModel = Sim1Model;
                Sim2Model.Active = false;
            }
            else
            {
                Sim2Model.Active = true;
                Sim2Model.RetryLeft = deviceInfo.Value.ActiveSimRetryLeft;
                Sim2Model.SimLockEnabled = deviceInfo.Value.ActiveSimLockEnabled;
                CurrentSimPinModel = Sim2Model;
                Sim1Model.Active = false;  
            }
        }


        /// <summary>
        /// Builds one entry per certificate reported by the device, in the device's order. Each
        /// entry gets an index from 0 upward, a simplified type name, and the file name cut from
        /// the full path.
        /// </summary>
        private ObservableCollection<ExistingCertFileInDevice> PopulateCertFileModel(IEnumerable<CertificateInDeviceInfo> existingCertificateFiles)
        {
            var populatedModel = new ObservableCollection<ExistingCertFileInDevice>();
            // The index is a byte, so it covers 0 to 255. Past the 256th file it wraps back to 0
            // in an unchecked context.
            byte counter = 0;

            foreach (var file in existingCertificateFiles)
            {
                var simplifiedCertType = CertificatesUtils.GetSimplifiedNameFromType(file.Type);
                var filename = Path.GetFileName(file.Path);

                populatedModel.Add(new ExistingCertFileInDevice(counter, simplifiedCertType, filename, file.Path, file.Type));
                
                counter++;
            }

            return populatedModel;
        }

        /// <summary>
        /// A null collection counts as different, which forces the first population. SequenceEqual
        /// compares paths in order, so the same files listed in a different order also count as a
        /// change.
        /// </summary>
        private bool AreModelAndResultEqual(IEnumerable<string> certFilesInDevice)
        {
            if (CertificateFilesModel.CertificatesInDevice == null)
                return false;
            
            return CertificateFilesModel.CertificatesInDevice.Select(file => file.FullPath).SequenceEqual(certFilesInDevice);
        }
    }
}
