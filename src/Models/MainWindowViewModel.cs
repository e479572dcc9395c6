using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator;
using FMB.Configurator.Branding;
using FMB.Configurator.ConfiguratorWizard;
using FMB.Configurator.Container;
using FMB.Configurator.DynamicTable.Presets;
using FMB.Configurator.Events;
using FMB.Configurator.FloatingComponents;
using FMB.Configurator.LoadSettings;
using FMB.Configurator.Menu;
using FMB.Configurator.ReadRecords;
using FMB.Configurator.Reboot;
using FMB.Configurator.Startup;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using UI.Core;
using UI.Core.Communication.Events.Notification;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.EventMessenger;
using UI.Core.Events;
using Unity;

namespace FMB.Configurator.Models
{
    /// <summary>
    /// The main window's view model: the configurator wizard until a configuration opens, then the
    /// menu and the page selected, with the floating panel, the presets dialog, the reboot, the
    /// record reading and the notifications.
    /// </summary>
    public class MainWindowViewModel : ViewModel
    {
        private bool _isEnabled = true;
        private bool _wizardVisible = true;
        private ViewModel _selectedPage;
        private MessageNotificationEventArgs _notification;
        private CommandExecutionNotificationEventArgs _commandExecution;
        private int? _secondsLeft;

        public MainWindowViewModel()
        {
            MenuViewModel = new MenuViewModel();
            MenuViewModel.SelectedMenuItemChanged += (sender, args) => ShowPage(args.MenuItem.ViewModel);
            ConnectCommand = new AsyncCommand(Connect);
            OpenOfflineCommand = new RelayCommand<ExistingConfigurationVersion>(OpenOffline);
            RebootCommand = new AsyncCommand(StartReboot);
            ReadRecordsCommand = new AsyncCommand(token => CommandExecutor.OnReadRecordsAsyncCommand(ReadRecordsViewModel.UpdateStatus, token));
            ShowFloatingComponentCommand = new RelayCommand<FloatingComponentType>(type => Messenger.Instance.Send(new FloatingViewChangeEvent(type)));
            YesCommand = new RelayCommand(() => Answer(true));
            NoCommand = new RelayCommand(() => Answer(false));
            CloseNotificationCommand = new RelayCommand(() => Notification = null);
            StopCommand = new RelayCommand(() => (CommandExecution?.Command as AsyncCommand)?.Cancel());
            Messenger.Instance.Subscribe<MessageNotificationEventArgs>(GetType(), notification => ShowNotification(notification, null));
            Messenger.Instance.Subscribe<HideNotificationEventArgs>(GetType(), _ => ShowNotification(null, null));
            Messenger.Instance.Subscribe<CommandExecutionNotificationEventArgs>(GetType(), execution => ShowNotification(null, execution));
            Messenger.Instance.Subscribe<CaptureLogEventArgs>(GetType(), capture => SecondsLeft = capture.SecondsLeft);
        }

        /// <summary>
        /// False locks the window while a device operation or a dialog runs.
        /// </summary>
        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        public CurrentDevice CurrentDevice => ResourceLocator.Find<CurrentDevice>(nameof(CurrentDevice));

        private static CommandExecutor CommandExecutor => ResourceLocator.Find<CommandExecutor>(nameof(CommandExecutor));

        private static IConfigurationProvider ConfigurationProvider => DependencyFactory.Container.Resolve<IConfigurationProvider>();

        /// <summary>
        /// The wizard shows while no configuration is open: the device, and the configuration
        /// versions to open offline, grouped by device type.
        /// </summary>
        public bool WizardVisible
        {
            get => _wizardVisible;
            set => SetProperty(ref _wizardVisible, value);
        }

        public ObservableCollection<ConnectedDevice> ConnectedDevices { get; private set; }

        public ObservableCollection<OfflineConfigurationGroup> OfflineConfigurationGroups { get; private set; }

        public MenuViewModel MenuViewModel { get; }

        /// <summary>
        /// The page shown.
        /// </summary>
        public ViewModel SelectedPage
        {
            get => _selectedPage;
            set => SetProperty(ref _selectedPage, value);
        }

        public FloatingComponentViewModel FloatingComponentViewModel { get; private set; }

        public PresetsViewModel PresetsViewModel { get; private set; }

        public RebootViewModel RebootViewModel { get; private set; }

        public ReadRecordsViewModel ReadRecordsViewModel { get; } = new ReadRecordsViewModel();

        /// <summary>
        /// The notification shown; a Yes/No question waits for its answer.
        /// </summary>
        public MessageNotificationEventArgs Notification
        {
            get => _notification;
            set => SetProperty(ref _notification, value);
        }

        /// <summary>
        /// The device command running, which the notification bar shows with its Stop button,
        /// and the seconds its capture has left.
        /// </summary>
        public CommandExecutionNotificationEventArgs CommandExecution
        {
            get => _commandExecution;
            set => SetProperty(ref _commandExecution, value);
        }

        public int? SecondsLeft
        {
            get => _secondsLeft;
            set => SetProperty(ref _secondsLeft, value);
        }

        public AsyncCommand ConnectCommand { get; }

        public RelayCommand<ExistingConfigurationVersion> OpenOfflineCommand { get; }

        public AsyncCommand RebootCommand { get; }

        public AsyncCommand ReadRecordsCommand { get; }

        public RelayCommand<FloatingComponentType> ShowFloatingComponentCommand { get; }

        public RelayCommand YesCommand { get; }

        public RelayCommand NoCommand { get; }

        public RelayCommand CloseNotificationCommand { get; }

        /// <summary>
        /// Cancels the running command.
        /// </summary>
        public RelayCommand StopCommand { get; }

        /// <summary>
        /// Builds the panels and the wizard, then opens the configuration file the start was given.
        /// Called once the start has registered the shared resources.
        /// </summary>
        public void Start()
        {
            FloatingComponentViewModel = new FloatingComponentViewModel();
            PresetsViewModel = new PresetsViewModel();
            RebootViewModel = new RebootViewModel();
            RebootViewModel.OnReboot += (sender, args) => AfterReboot();
            ConnectedDevices = new ObservableCollection<ConnectedDevice>
            {
                new ConnectedDevice { Imei = CommandExecutor.Imei },
                new ConnectedDevice { Imei = "offline" }
            };
            OfflineConfigurationGroups = new ObservableCollection<OfflineConfigurationGroup>(ConfigurationProvider.ExistingConfigurationVersions
                .GroupBy(version => version.FmType)
                .Select(group => new OfflineConfigurationGroup(group.Key, group)));
            CurrentDevice.PropertyChanged += CurrentDevice_PropertyChanged;
            OpenStartConfiguration();
        }

        /// <summary>
        /// Opens the configuration file the command line gave, if it gave one.
        /// </summary>
        public void OpenStartConfiguration()
        {
            var path = DependencyFactory.Container.Resolve<IApplyBrand>().ConfigurationFilePath;
            if (!string.IsNullOrEmpty(path))
            {
                DependencyFactory.Container.Resolve<IOpenConfiguration>().OpenConfigurationFile(path, CurrentDevice);
            }
        }

        /// <summary>
        /// Opening a configuration loads it; closing it shows the wizard again.
        /// </summary>
        private void CurrentDevice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(CurrentDevice.ConfigurationType))
            {
                return;
            }

            ShowPage(null);
            MenuViewModel.ResetGeneratedMenu();
            WizardVisible = CurrentDevice.ConfigurationType == ConfigurationType.None;
            if (!WizardVisible)
            {
                LoadConfiguration();
            }
        }

        /// <summary>
        /// Adds the configuration's load settings once, fills the menu and shows its first page;
        /// offline, the pages that need a device are hidden first.
        /// </summary>
        private void LoadConfiguration()
        {
            ConfigurationProvider.Provide().OnSuccess(configuration =>
            {
                if (SettingsHelper.GetLoadFileName(configuration.Version, configuration.HwVersion, configuration.SpecId) == null)
                {
                    SettingsHelper.InitializeLoadSettings(configuration.Version, configuration.HwVersion, configuration.SpecId);
                }

                foreach (var menuItem in new MenuGenerator().GenerateConfiguration())
                {
                    MenuViewModel.AddMenuItem(menuItem);
                }

                if (CurrentDevice.ConfigurationType == ConfigurationType.Offline)
                {
                    MenuViewModel.DisableDeviceDependent();
                }
                else
                {
                    MenuViewModel.SelectFirstVisibleItem();
                }
            });
        }

        /// <summary>
        /// Shows the page, once the page left has cleaned up.
        /// </summary>
        private void ShowPage(ViewModel page)
        {
            SelectedPage?.OnChangeCleanup();
            SelectedPage = page;
            page?.OnChangedInit();
        }

        /// <summary>
        /// Opens the version offline, as opening a file of it does.
        /// </summary>
        private void OpenOffline(ExistingConfigurationVersion version)
        {
            ConfigurationProvider.SetCurrentConfigurationByIdentity(version.Identity, CurrentDevice.FwHwFeatures).OnSuccess(() =>
            {
                CurrentDevice.InitializeOffline(version);
                CurrentDevice.SetConfigurationTypeOffline();
            });
        }

        /// <summary>
        /// Connects to the device and opens the configuration version of its hardware and firmware;
        /// a device that no version describes is refused and disconnected.
        /// </summary>
        private async Task Connect(CancellationToken cancellationToken)
        {
            IsEnabled = false;
            var result = await CommandExecutor.OnConnectAsyncCommand(cancellationToken, false);
            IsEnabled = true;
            if (result.IsFailure)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure(result.Error));
                return;
            }

            var device = CurrentDevice;
            var version = ConfigurationProvider.ExistingConfigurationVersions
                .FirstOrDefault(x => x.HardwareVersion.Version == device.HardwareVersion && x.SoftwareVersion == device.FirmwareVersion);
            if (version == null)
            {
                await CommandExecutor.OnDisconnectAsyncCommand(cancellationToken);
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure($"The device's hardware version {device.HardwareVersion} with firmware version {device.FirmwareVersion} is not supported."));
                return;
            }

            ConfigurationProvider.SetCurrentConfigurationByIdentity(version.Identity, device.FwHwFeatures)
                .OnSuccess(() => device.ConfigurationType = ConfigurationType.Device);
        }

        /// <summary>
        /// Shows the reboot, told whether the device keeps a keyword: then reconnecting is left to
        /// the user.
        /// </summary>
        private async Task StartReboot(CancellationToken cancellationToken)
        {
            var keyword = await CommandExecutor.GetKeywordStatus(cancellationToken);
            RebootViewModel.KeywordIsSet = keyword.IsSuccess && keyword.Value.IsSecured;
            ShowPage(RebootViewModel);
        }

        /// <summary>
        /// While the device stays connected the page shown before comes back; else the
        /// configuration closes and the wizard shows, to connect again.
        /// </summary>
        private void AfterReboot()
        {
            if (CurrentDevice.Connected)
            {
                ShowPage(MenuViewModel.GeneratedMenuItems.FirstOrDefault(x => x.IsSelected)?.ViewModel);
            }
            else
            {
                CurrentDevice.ConfigurationType = ConfigurationType.None;
            }
        }

        /// <summary>
        /// A message, a running command or neither shows; each replaces what showed before.
        /// </summary>
        private void ShowNotification(MessageNotificationEventArgs notification, CommandExecutionNotificationEventArgs execution)
        {
            Notification = notification;
            CommandExecution = execution;
            SecondsLeft = null;
        }

        private void Answer(bool yes)
        {
            Notification = null;
            ((AwaitableCallBackNotification)DependencyFactory.Container.Resolve<IAwaitableCallBackNotification>()).Answer(yes);
        }
    }
}
