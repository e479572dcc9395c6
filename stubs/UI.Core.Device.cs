// Stand-in for UI.Core.Device: the device the configurator works with.
namespace UI.Core.Device
{
    public class CurrentDevice
    {
    }
}
