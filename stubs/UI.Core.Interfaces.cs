// Stand-in for UI.Core.Interfaces: the interfaces the configurator's pages build on.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SerialPortWrapper;
using Teltonika.Functional;
using Teltonika.WPF.Base;
using UI.Core.Factory.Controls;

namespace UI.Core.Interfaces
{
    /// <summary>
    /// The device's Bluetooth discovery calls.
    /// </summary>
    public interface IBluetoothDiscoverable
    {
        /// <summary>
        /// Three values per device found: its address bytes, its signal strength and its name.
        /// </summary>
        Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken);

        /// <summary>
        /// The device's services in order: key 4 opens a service (its UUID bytes), key 6 one of
        /// its characteristics (UUID bytes), key 7 gives that characteristic's property byte.
        /// </summary>
        Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken);
    }

    /// <summary>
    /// A page's model: the controls built from its configuration.
    /// </summary>
    public abstract class ConfigurableModelAbstract : Model
    {
        private ObservableCollection<ControlBase> _controls = new ObservableCollection<ControlBase>();

        public ObservableCollection<ControlBase> Controls
        {
            get => _controls;
            set => SetProperty(ref _controls, value);
        }
    }

    /// <summary>
    /// A page built from one view of the configuration. Each time the page is shown it runs
    /// OnInit and then, when it has one, its infinite task until the page is left.
    /// </summary>
    public abstract class ConfigurableViewModelAbstract<TConfiguration, TModel> : ViewModelAbstract<TModel>
        where TModel : ConfigurableModelAbstract
    {
        private CancellationTokenSource _infiniteTaskCancellation;

        public virtual bool HaveInfiniteTask => false;

        /// <summary>
        /// A control with an error blocks leaving the page.
        /// </summary>
        public override bool HasErrors => Model?.Controls != null && Model.Controls.Any(x => x.HasErrors);

        public virtual void OnInit()
        {
        }

        public virtual Task InfiniteScan(CancellationToken cancellationToken)
        {
            return Task.CompletedTask;
        }

        public override void OnChangedInit()
        {
            OnInit();
            if (HaveInfiniteTask)
            {
                _infiniteTaskCancellation?.Cancel();
                _infiniteTaskCancellation = new CancellationTokenSource();
                InfiniteScan(_infiniteTaskCancellation.Token);
            }
        }

        public override void OnChangeCleanup()
        {
            _infiniteTaskCancellation?.Cancel();
        }
    }

    /// <summary>
    /// A page's view model that shows one model.
    /// </summary>
    public abstract class ViewModelAbstract<TModel> : ViewModel
    {
        public abstract TModel Model { get; set; }
    }
}
