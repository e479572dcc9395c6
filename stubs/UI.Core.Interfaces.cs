// Stand-in for UI.Core.Interfaces: the interfaces the configurator's pages build on.
namespace UI.Core.Interfaces
{
    /// <summary>
    /// The device's Bluetooth discovery calls.
    /// </summary>
    public interface IBluetoothDiscoverable
    {
    }
}
