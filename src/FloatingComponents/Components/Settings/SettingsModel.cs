/*
 * Holds the values edited in the settings panel: a default-configuration state with its file path,
 * several directory paths for certificates, captures and presets, and two capture timeouts. Each
 * property has a private field, and its setter goes through the base Model's SetProperty. Nothing
 * here validates a value. An empty path, a missing directory or a zero or negative timeout is
 * stored as given, and the code that reads it must handle it.
 */
using Teltonika.WPF.Base;

namespace FMB.Configurator.FloatingComponents.Components.Settings
{
	public class SettingsModel : Model
	{
        /// <summary>
        /// A plain int; this class gives its values no meaning and accepts any integer.
        /// </summary>
        private int _loadDefaultConfigurationState;
        private string _loadDefaultConfigurationFilePath;
        private string _downloadedCertificatesSaveDir;
        private string _logCaptureDir;
        private int _logCaptureTimeout;
        private string _accCaptureDir;
        private int _accCaptureTimeout;
        private string _presetsDir;

        public int LoadDefaultConfigurationState
        {
            get => _loadDefaultConfigurationState;
            set => SetProperty(ref _loadDefaultConfigurationState, value);
        }
        public string LoadDefaultConfigurationFilePath
        {
            get => _loadDefaultConfigurationFilePath;
            set => SetProperty(ref _loadDefaultConfigurationFilePath, value);
        }

        public string DownloadedCertificatesSaveDir
        {
            get => _downloadedCertificatesSaveDir;
            set => SetProperty(ref _downloadedCertificatesSaveDir, value);
        }
        public string LogCaptureDir
        {
            get => _logCaptureDir;
            set => SetProperty(ref _logCaptureDir, value);
        }
        public int LogCaptureTimeout
        {
            get => _logCaptureTimeout;
            set => SetProperty(ref _logCaptureTimeout, value);
        }
        public string AccCaptureDir
        {
            get => _accCaptureDir;
            set => SetProperty(ref _accCaptureDir, value);
        }
        public int AccCaptureTimeout
        {
            get => _accCaptureTimeout;
            set => SetProperty(ref _accCaptureTimeout, value);
        }
        public string PresetsDir
        {
            get => _presetsDir;
            set => SetProperty(ref _presetsDir, value);
        }

    }
}
