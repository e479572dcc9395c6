/*
 * Drives the preset dialog for a dynamic table. A PresetsMessageEventArgs message resets the
 * model, reloads each preset file that deserializes from the presets directory, keeps those whose
 * Id matches the table, and opens the dialog for saving or loading. Loading applies a preset's
 * parameter changes and cell values to the table, saving writes the current table as a new XML
 * file, and deleting removes a preset's file after confirmation. Each command hides the dialog
 * first, and results go to messenger notifications or the log.
 */
using System.Linq;
using System.Reflection;
using Configuration.Generator.Shared.XmlModels.Presets;
using FMB.Configurator.Container;
using FMB.Configurator.Properties;
using FMB.Portation;
using log4net;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using UI.Core.Communication.Events.Notification;
using UI.Core.Communication.Events.Presets;
using UI.Core.EventMessenger;
using UI.Core.Factory;
using UI.Core.Helpers.Enums;
using Unity;

namespace FMB.Configurator.DynamicTable.Presets
{
    public class PresetsViewModel : ViewModel
    {
        private PresetsModel _model;

        public PresetsModel Model
        {
            get { return _model; }
            set { SetProperty(ref _model, value); }
        }

        public RelayCommand LoadCommand { get; }
        public RelayCommand SaveCommand { get; }
        public RelayCommand CancelCommand { get; }
        public RelayCommand<Preset> DeleteCommand { get; }

        /// <summary>
        /// Both services are resolved from the container when the view model is built, so their
        /// registrations must exist before construction.
        /// </summary>
        private readonly IAwaitableCallBackNotification _awaitableCallBackNotification =
            DependencyFactory.Container.Resolve<IAwaitableCallBackNotification>();

        private readonly IPresetManager _presetManager = DependencyFactory.Container.Resolve<IPresetManager>();

        public PresetsViewModel()
        {
            Model = new PresetsModel
            {
                Visible = false
            };

            LoadCommand = new RelayCommand(OnLoad);
            SaveCommand = new RelayCommand(OnSave);
            CancelCommand = new RelayCommand(OnCancel);
            DeleteCommand = new RelayCommand<Preset>(OnDelete);

            // Each PresetsMessageEventArgs message, not construction, is what prepares and opens
            // the dialog.
            Messenger.Instance.Subscribe<PresetsMessageEventArgs>(GetType(), OnNotification);
        }

        /// <summary>
        /// Hides the dialog, then applies the selected preset. If the preset carries a parameter
        /// change list, the user is asked first. A failure result from that prompt cancels the
        /// whole load, including the cell update, and an accepted prompt updates the vault before
        /// the cells.
        /// </summary>
        private async void OnLoad()
        {
            Model.Visible = false;

            if (Model.SelectedPreset == null)
            {
                return;
            }

            // A preset with no Changes, or with a null parameter list, skips the prompt and the
            // vault update but still has its cells applied.
            if (Model.SelectedPreset.Changes != null &&
                _presetManager.TryGetParametersChanges(Model.SelectedPreset.Changes.Parameters, out var parametersChanges))
            {
                var result = await _awaitableCallBackNotification.Start(NotificationType.YesNo, Model.SelectedPreset.Changes.Message, "Confirmation");
                if (result.IsFailure)
                {
                    return;
                }
                
                PropertyVault.Default.UpdateVault(parametersChanges);
            }

            _presetManager.UpdateTableData(Model.TableData, Model.SelectedPreset.Cells);

            Messenger.Instance.Send(MessageNotificationEventArgs.Success($"Preset {Model.SelectedPreset.Name} load successful"));
        }

        /// <summary>
        /// The directory is created before the name is checked, so it can exist even when the save
        /// is rejected. A name such as Trucks becomes Trucks.xml in that directory, and an existing
        /// file of that name is never overwritten.
        /// </summary>
        private void OnSave()
        {
            Model.Visible = false;

            if (!System.IO.Directory.Exists(Model.PresetsSettingsPath))
            {
                System.IO.Directory.CreateDirectory(Model.PresetsSettingsPath);
            }

            if (string.IsNullOrWhiteSpace(Model.NewPresetName))
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(
                    "Preset name can not be empty"));
                return;
            }

            string fileSavePath =
                System.IO.Path.Combine(Model.PresetsSettingsPath,
                    $"{Model.NewPresetName}.xml");

            if (System.IO.File.Exists(fileSavePath))
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(
                    $"Unable to save preset {Model.NewPresetName}, because preset with this name already exists"));
                return;
            }

            Preset preset = _presetManager.GeneratePreset(Model.PresetId, Model.TableData);

            if (FileStore.Instance.XmlSerialize(preset, fileSavePath, false).IsFailure)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(
                    $"Unable to save preset {Model.NewPresetName}"));
                return;
            }

            Messenger.Instance.Send(MessageNotificationEventArgs.Success(
                $"Preset {Model.NewPresetName} successfully saved!"));
        }

        private void OnCancel()
        {
            Model.Visible = false;
        }

        /// <summary>
        /// Asks for confirmation, then deletes the XML file named after the preset.
        /// PopulatePresetsList sets Name from the file name, so the path points back at the file
        /// the preset was read from. A missing directory or file is only logged, with no user
        /// message.
        /// </summary>
        private async void OnDelete(Preset selectedPreset)
        {
            Model.Visible = false;

            var result = await _awaitableCallBackNotification.Start(NotificationType.YesNo, $"Are you sure you want to delete {selectedPreset.Name} preset?", "Confirmation");
            if (result.IsFailure)
            {
                return;
            }

            if (!System.IO.Directory.Exists(Model.PresetsSettingsPath))
            {
                Log.Error($"Directory {Model.PresetsSettingsPath} does not exist");
                return;
            }

            string path = System.IO.Path.Combine(Model.PresetsSettingsPath, $"{selectedPreset.Name}.xml");

            if (!System.IO.File.Exists(path))
            {
                Log.Error($"File {path} does not exist");
                return;
            }

            System.IO.File.Delete(path);

            Messenger.Instance.Send(MessageNotificationEventArgs.Success(
                $"Preset {selectedPreset.Name} successfully deleted"));
        }

        private void OnNotification(PresetsMessageEventArgs notification)
        {
            // Reset must run before PopulatePresetsList, which appends to ListOfPresets and would
            // otherwise add duplicates on each message.
            Model.Reset();

            PopulatePresetsList();

            Model.PresetId = notification.PresetId;
            Model.TableData = notification.PresetData;
            
            // For example, presets with ids 3, 5 and 3 and a table id of 3 give two matching
            // presets.
            Model.ListOfMatchingPresets = Model.ListOfPresets.Where(x => x.Id == Model.PresetId).ToList();

            switch (notification.Type)
            {
                case PresetNotification.Save:
                    Model.ViewType = PresetNotification.Save;
                    break;
                case PresetNotification.Load:
                    Model.ViewType = PresetNotification.Load;
                    break;
                // Any other type returns before Visible is set, after the model was already reset
                // and refilled.
                default:
                    return;
            }

            // Loading with no matches reports a failure and returns before Visible is set to true;
            // saving opens even when no presets match.
            if (Model.ViewType == PresetNotification.Load && Model.ListOfMatchingPresets.Count == 0)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(
                    "There are no matching presets to load"));
                return;
            }

            Model.Visible = true;
        }

        /// <summary>
        /// Uses the configured presets directory, or a Presets folder under the user's Personal
        /// folder when that setting is empty. Only XML files directly in that folder are read, and
        /// files that fail to deserialize are logged and skipped. Each preset's Name is overwritten
        /// with its file name without the extension.
        /// </summary>
        private void PopulatePresetsList()
        {
            Model.PresetsSettingsPath = string.IsNullOrEmpty(Settings.Default.PresetsDir)
                ? System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Presets")
                : Settings.Default.PresetsDir;

            if (!System.IO.Directory.Exists(Model.PresetsSettingsPath))
            {
                Log.Error($"Directory {Model.PresetsSettingsPath} does not exist, there is nothing to populate" );
                return;
            }
      
            string[] presetFiles = System.IO.Directory.GetFiles(Model.PresetsSettingsPath, "*.xml"); 
           
            foreach (var presetFile in presetFiles)
            {
                Result<Preset> deserializeResult = FileStore.Instance.XmlDeserialize<Preset>(presetFile, false);
                if (deserializeResult.IsFailure)
                {
                    Log.Error($"Failed to deserialize preset. Preset file name - {presetFile}");
                    continue;
                }
                
                Preset deserializedPreset = deserializeResult.Value;
                deserializedPreset.Name = System.IO.Path.GetFileNameWithoutExtension(presetFile);
                Model.ListOfPresets.Add(deserializedPreset);
            }
        }
        
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
