// Stand-in for UI.Core.Shared.Core: the numbers of the firmware and hardware features a
// device's FwHwFeatures lists.
namespace UI.Core.Shared.Core
{
    public static class Feature
    {
        /// <summary>
        /// The firmware handles Bluetooth 4.0 sensors.
        /// </summary>
        public const int Fw = 1;
    }
}
