// Stand-in for UI.Core.Interfaces: the interfaces the configurator's pages build on.
using Teltonika.WPF.Base;

namespace UI.Core.Interfaces
{
    /// <summary>
    /// The device's Bluetooth discovery calls.
    /// </summary>
    public interface IBluetoothDiscoverable
    {
    }

    /// <summary>
    /// A page's view model that shows one model.
    /// </summary>
    public abstract class ViewModelAbstract<TModel> : ViewModel
    {
        public abstract TModel Model { get; set; }
    }
}
