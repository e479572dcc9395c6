using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows;
using System.Windows.Forms;
using Configuration.Generator;
using FMB.Configurator.Events;
using FMB.Configurator.Container;
using FMB.Configurator.LoadSettings;
using FMB.Configurator.Utils;
using log4net;
using Microsoft.Win32;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using UI.Core.EventMessenger;
using DialogResult = System.Windows.Forms.DialogResult;
using UI.Core.Communication.Events.Notification;
using Unity;

namespace FMB.Configurator.FloatingComponents.Components.Settings
{
    using Settings = FMB.Configurator.Properties.Settings;

    /// <summary>
    /// Edits a working copy in SettingsModel. OnChangedInit loads it from Settings.Default, and
    /// SaveSettings writes it back.
    /// </summary>
    public class SettingsViewModel : ViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IConfigurationProvider _configurationProvider = DependencyFactory.Container.Resolve<IConfigurationProvider>();
        
        private SettingsModel _settingsModel;
        public SettingsModel SettingsModel
        {
            get { return _settingsModel; }
            set { SetProperty(ref _settingsModel, value, () => SettingsModel); }
        }

        public SettingsViewModel()
        {
            // Placeholder timeouts only. OnChangedInit replaces them with the stored values.
            SettingsModel = new SettingsModel
            {
                LogCaptureTimeout = 10,
                AccCaptureTimeout = 1
            };

            SaveSettings = new RelayCommand(OnSaveSettings);
            BrowseForConfigurationFile = new RelayCommand(OnBrowseForFile);
            BrowseForDownloadedCertificatesSaveDir = new RelayCommand(OnBrowseForDownloadedCertificatesSaveDir);
            BrowseForLogDir = new RelayCommand(OnBrowseForLogDir);
            BrowseForAccLogDir = new RelayCommand(OnBrowseForAccLogDir);
            BrowseForPresetsDir = new RelayCommand(OnBrowseForPresetsDir);
        }

        public RelayCommand SaveSettings { get; private set; }
        private void OnSaveSettings()
        {
            // These fields are assigned before the configuration is provided, so they change even
            // when the provide step fails.
            Settings.Default.DownloadedCertificatesSaveDir = SettingsModel.DownloadedCertificatesSaveDir;
            Settings.Default.LogCaptureDumpDir = SettingsModel.LogCaptureDir;
            Settings.Default.LogCaptureTime = SettingsModel.LogCaptureTimeout;
            Settings.Default.AccCaptureDir = SettingsModel.AccCaptureDir;
            Settings.Default.AccCaptureTime = SettingsModel.AccCaptureTimeout;
            Settings.Default.PresetsDir = SettingsModel.PresetsDir;

                // Load type and file path are keyed by Version, HwVersion and SpecId, so they are
                // kept per device configuration rather than globally.
                _configurationProvider.Provide()
                    .OnSuccess(configuration =>
                    {
                        SettingsHelper.UpdateLoadType(configuration.Version, configuration.HwVersion, configuration.SpecId, SettingsModel.LoadDefaultConfigurationState);
                    })
                    .OnSuccess(configuration =>
                    {
                        SettingsHelper.UpdateLoadFilePath(configuration.Version, configuration.HwVersion, configuration.SpecId, SettingsModel.LoadDefaultConfigurationFilePath);
                    })
                    .OnSuccess(configuration =>
                    {
                        // The success notice and closing the view come only after both
                        // per-configuration updates in this chain.
                        Messenger.Instance.Send(MessageNotificationEventArgs.Success("Settings saved"));
                    })
                    .OnSuccess(configuration =>
                    {
                        Messenger.Instance.Send(new FloatingViewChangeEvent(FloatingComponentType.None));    
                    });

        }

        public RelayCommand BrowseForConfigurationFile { get; private set; }
        private async void OnBrowseForFile()
        {
            var savedConfigDir = Settings.Default.SavedConfigLastUsedDir;
            // Falls back to the application folder when no directory was remembered or it no
            // longer exists.
            if (string.IsNullOrEmpty(savedConfigDir) || !System.IO.Directory.Exists(savedConfigDir))
            {
                savedConfigDir = AppDomain.CurrentDomain.BaseDirectory;
            }

            var browser = OpenFileDialogAdapter.Create(savedConfigDir, @"TCP (*.cfg)|*.cfg|Configuration (*.config)|*.config");

            var result = browser.ShowDialog();
            // A cancelled dialog or a null result leaves the current path unchanged.
            if (!result.HasValue || !result.Value)
            {
                return;
            }

            // Rechecked so a path that no longer exists is reported instead of stored.
            if (!System.IO.File.Exists(browser.FileName))
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure("File do not exist"));
                return;
            }

            SettingsModel.LoadDefaultConfigurationFilePath = browser.FileName;
        }

        public RelayCommand BrowseForDownloadedCertificatesSaveDir { get; private set; }
        private void OnBrowseForDownloadedCertificatesSaveDir()
        {
            var winFormsDialog = new FolderBrowserDialog();
            var browseResult = winFormsDialog.ShowDialog();
            // Anything other than OK leaves the current directory unchanged. The same applies to
            // the other folder browsers.
            if (browseResult != DialogResult.OK)
            {
                return;
            }

            SettingsModel.DownloadedCertificatesSaveDir = winFormsDialog.SelectedPath;
        }

        public RelayCommand BrowseForLogDir { get; private set; }
        private void OnBrowseForLogDir()
        {
            var winFormsDialog = new FolderBrowserDialog();
            var browseResult = winFormsDialog.ShowDialog();
            if (browseResult != DialogResult.OK)
            {
                return;
            }

            SettingsModel.LogCaptureDir = winFormsDialog.SelectedPath;
        }

        public RelayCommand BrowseForAccLogDir { get; private set; }
        private void OnBrowseForAccLogDir()
        {
            var winFormsDialog = new FolderBrowserDialog();
            var browseResult = winFormsDialog.ShowDialog();
            if (browseResult != DialogResult.OK)
            {
                return;
            }

            SettingsModel.AccCaptureDir = winFormsDialog.SelectedPath;
        }

        public RelayCommand BrowseForPresetsDir { get; private set; }

        private void OnBrowseForPresetsDir()
        {
            var winFormsDialog = new FolderBrowserDialog();
            var browseResult = winFormsDialog.ShowDialog();
            if (browseResult != DialogResult.OK)
            {
                return;
            }

            SettingsModel.PresetsDir = winFormsDialog.SelectedPath;
        }
        /// <summary>
        /// Reloads every field from stored settings each time, so unsaved edits are discarded.
        /// </summary>
        public override void OnChangedInit()
        {
            SettingsModel.DownloadedCertificatesSaveDir = Settings.Default.DownloadedCertificatesSaveDir;
            SettingsModel.LogCaptureDir = Settings.Default.LogCaptureDumpDir;
            SettingsModel.LogCaptureTimeout = Settings.Default.LogCaptureTime;
            SettingsModel.AccCaptureDir = Settings.Default.AccCaptureDir;
            SettingsModel.AccCaptureTimeout = Settings.Default.AccCaptureTime;
            SettingsModel.PresetsDir = Settings.Default.PresetsDir;

            // Empty directories fall back to the user's Documents folder. Certificates and presets
            // get subfolders there, e.g. Documents\Presets. The timeouts get no fallback, so a
            // stored 0 is shown as 0.
            var defaultDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var downloadedCertificatesDir = 
                System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Downloaded certificates");
            var defaultPresetsDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"Presets");

            if (string.IsNullOrEmpty(SettingsModel.PresetsDir))
            {
                SettingsModel.PresetsDir = defaultPresetsDir;
            }

            if (string.IsNullOrEmpty(SettingsModel.DownloadedCertificatesSaveDir))
            {
                SettingsModel.DownloadedCertificatesSaveDir = downloadedCertificatesDir;
            }

            if (string.IsNullOrEmpty(SettingsModel.LogCaptureDir))
            {
                SettingsModel.LogCaptureDir = defaultDir;
            }

            if (string.IsNullOrEmpty(SettingsModel.AccCaptureDir))
            {
                SettingsModel.AccCaptureDir = defaultDir;
            }

            _configurationProvider.Provide()
                .OnSuccess(configuration =>
                {
                    // Cast to int because the model stores the load type as a plain number.
                    SettingsModel.LoadDefaultConfigurationState = (int)SettingsHelper.GetLoadType(configuration.Version, configuration.HwVersion, configuration.SpecId);
                    SettingsModel.LoadDefaultConfigurationFilePath = SettingsHelper.GetLoadFileName(configuration.Version, configuration.HwVersion, configuration.SpecId);
                });

        }
    }
}
