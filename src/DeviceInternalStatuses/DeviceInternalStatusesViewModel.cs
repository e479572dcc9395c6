using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator;
using Configuration.Generator.Shared.XmlModels;
using FMB.Configurator.Container;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Results;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using FMB.Configurator.DeviceInternalStatuses.TabControl.BeaconStatuses;
using FMB.Configurator.DeviceInternalStatuses.TabControl.CanStatuses;
using FMB.Configurator.DeviceInternalStatuses.TabControl.FmsStatuses;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Gnss;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Gsm;
using FMB.Configurator.DeviceInternalStatuses.TabControl.IoStatuses;
using FMB.Configurator.DeviceInternalStatuses.TabControl.Maintenance;
using FMB.Portation;
using log4net;
using Microsoft.Win32;
using Newtonsoft.Json;
using SerialPortWrapper;
using Teltonika.WPF.Base;
using UI.Core;
using UI.Core.Communication.Events.Notification;
using UI.Core.Communication.Responses.AdvancedResponses;
using UI.Core.Conventions;
using UI.Core.EventMessenger;
using Unity;

namespace FMB.Configurator.DeviceInternalStatuses
{
    /// <summary>
    /// The Status page. While it is shown it reads the device's status reply every second, maps it
    /// and hands the results to its tabs; it also exports the last statuses as JSON.
    /// </summary>
    public class DeviceInternalStatusesViewModel : ViewModel
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IInternalStatus _commandExecutor = ResourceLocator.Find<CommandExecutor>(nameof(CommandExecutor), false);
        private CancellationTokenSource _cancellationTokenSource;
        private MappedStatuses _mappedStatuses;
        private Dictionary<uint, InternalStatus> _internalStatuses;
        private ICollection<InternalStatus> _ioExternalStatuses;
        private ICollection<InternalStatus> _tachographStatuses;
        private IoStatusesType _ioStatusesType;

        public GnssViewModel GnssViewModel { get; } = new GnssViewModel();
        public GsmViewModel GsmViewModel { get; } = new GsmViewModel();
        public IoStatusesViewModel IoStatusesViewModel { get; } = new IoStatusesViewModel();
        public CanStatusesViewModel CanStatusesViewModel { get; } = new CanStatusesViewModel();
        public FmsStatusesViewModel FmsStatusesViewModel { get; } = new FmsStatusesViewModel();
        public BeaconStatusesViewModel BeaconStatusesViewModel { get; } = new BeaconStatusesViewModel();
        public MaintenanceViewModel MaintenanceViewModel { get; } = new MaintenanceViewModel();

        public AsyncCommand ExportStatusesCommand { get; }

        /// <summary>
        /// Read by the OBD tab (VIN 0x226, protocol 0x227, OBD IC version 0x311).
        /// </summary>
        public Dictionary<uint, InternalStatus> InternalStatuses
        {
            get => _internalStatuses;
            set => SetProperty(ref _internalStatuses, value);
        }

        /// <summary>
        /// The external I/O items, shown on the OBD tab.
        /// </summary>
        public ICollection<InternalStatus> IoExternalStatuses
        {
            get => _ioExternalStatuses;
            set => SetProperty(ref _ioExternalStatuses, value);
        }

        public ICollection<InternalStatus> TachographStatuses
        {
            get => _tachographStatuses;
            set => SetProperty(ref _tachographStatuses, value);
        }

        /// <summary>
        /// Which of the CAN and OBD tabs is shown.
        /// </summary>
        public IoStatusesType IoStatusesType
        {
            get => _ioStatusesType;
            set => SetProperty(ref _ioStatusesType, value);
        }

        public DeviceInternalStatusesViewModel()
        {
            ExportStatusesCommand = new AsyncCommand(OnExportStatusesCommand);
        }

        public override void OnChangedInit()
        {
            // Reading starts only when none runs, as on the Security page.
            if (_cancellationTokenSource == null || _cancellationTokenSource.IsCancellationRequested)
            {
                _cancellationTokenSource = new CancellationTokenSource();
                InfiniteScan(_cancellationTokenSource.Token);
            }
        }

        public override void OnChangeCleanup()
        {
            _cancellationTokenSource?.Cancel();
        }

        /// <summary>
        /// The mappers and the configuration's I/O views are taken when the page opens: the
        /// container holds them only once the program has started.
        /// </summary>
        private async Task InfiniteScan(CancellationToken cancellationToken)
        {
            var statusMapper = DependencyFactory.Container.Resolve<IStatusMapper>();
            var ioStatusesTypeValidator = DependencyFactory.Container.Resolve<IIoStatusesTypeValidator>();
            var configuration = DependencyFactory.Container.Resolve<IConfigurationProvider>().Provide();
            var ioConfigurations = configuration.IsSuccess
                ? configuration.Value.GeneratedViewsList.OfType<IoConfiguration>().ToList()
                : new List<IoConfiguration>();
            var hardwareInfoContainsH3 = new HardwareInfoValidator().ContainsKey(0x309U);

            while (!cancellationToken.IsCancellationRequested)
            {
                var response = await _commandExecutor.OnGetInternalStatus(cancellationToken);
                if (response.IsSuccess)
                {
                    var mapped = statusMapper.Map(response.Value, ioConfigurations, DynamicDoutsSupported(response.Value), hardwareInfoContainsH3);
                    // The OBD/LVCAN presence entries (0x315, 0x316) choose the tab when the device
                    // reports them.
                    var lvCanObdPresenceSupported = response.Value.Any(x => (uint)x.Key == 0x315U || (uint)x.Key == 0x316U);
                    UpdateStatuses(mapped, ioStatusesTypeValidator.Validate(mapped.InternalStatuses, lvCanObdPresenceSupported));
                }
                else
                {
                    Log.ErrorFormat("Failed to read the statuses: {0}", response.Error);
                }

                try
                {
                    await Task.Delay(1000, cancellationToken);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// The dynamic outputs are read when the status features entry 0x310 has the flag that
        /// DoutMapper checks.
        /// </summary>
        private static bool DynamicDoutsSupported(List<ResponseValue> response)
        {
            var features = response.FirstOrDefault(x => (uint)x.Key == 0x310U).Value as StatusData;
            return features?.ConvertedValue != null
                   && ((StatusProtocolFeatures)Convert.ToUInt64(features.ConvertedValue)).HasFlag(StatusProtocolFeatures.Documentation_V_02_30_01);
        }

        private void UpdateStatuses(MappedStatuses mapped, IoStatusesType ioStatusesType)
        {
            _mappedStatuses = mapped;
            InternalStatuses = mapped.InternalStatuses;
            IoExternalStatuses = mapped.IoStatuses.IoExternalStatuses;
            TachographStatuses = mapped.IoStatuses.TachographIoStatuses;
            IoStatusesType = ioStatusesType;

            GnssViewModel.InternalStatuses = mapped.InternalStatuses;
            GsmViewModel.InternalStatuses = mapped.InternalStatuses;
            GsmViewModel.Sockets = new ObservableCollection<SocketsModelBase>(mapped.SocketsStatuses);
            IoStatusesViewModel.IoItemStatuses = mapped.IoStatuses.IoItemStatuses;
            CanStatusesViewModel.ProgramNumber = mapped.InternalStatuses[0x228U];
            CanStatusesViewModel.SoftwareVersion = mapped.InternalStatuses[0x229U];
            CanStatusesViewModel.AdapterName = mapped.InternalStatuses[0x313U];
            CanStatusesViewModel.AdapterId = mapped.InternalStatuses[0x314U];
            CanStatusesViewModel.IoItemExternalStatuses = mapped.IoStatuses.IoExternalStatuses;
            FmsStatusesViewModel.FmsIoItemStatuses = mapped.IoStatuses.FmsIoStatuses;
            BeaconStatusesViewModel.BeaconsModel = mapped.BeaconsStatuses;
            MaintenanceViewModel.Model.Douts = mapped.DoutsStatuses;
            MaintenanceViewModel.UpdateLlsSensors(mapped.IoStatuses.LlsSensorsStatuses);
        }

        private async Task OnExportStatusesCommand(CancellationToken cancellationToken)
        {
            if (_mappedStatuses == null)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Info("No statuses read yet"));
                return;
            }

            var statuses = new StatusesMapper(_mappedStatuses.InternalStatuses, _mappedStatuses.IoStatuses.IoItemStatuses,
                _mappedStatuses.IoStatuses.IoExternalStatuses, _mappedStatuses.SocketsStatuses).GetStatuses();
            if (statuses.IsFailure)
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Failed to export statuses"));
                return;
            }

            var saveFileDialog = new SaveFileDialog { InitialDirectory = AppDomain.CurrentDomain.BaseDirectory, Filter = "JSON (*.json)|*.json" };
            var result = saveFileDialog.ShowDialog();
            if (result == null || result.Value == false)
            {
                return;
            }

            if (!FileStore.Instance.Save(saveFileDialog.FileName, new StringBuilder(JsonConvert.SerializeObject(statuses.Value, Formatting.Indented))))
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Failure("Failed to save data"));
            }
        }
    }
}
