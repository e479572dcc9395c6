// Stand-in for UI.Core.MVVM: what the pages ask of the device's features.
using UI.Core.Conventions;

namespace UI.Core.MVVM
{
    public static class DeviceFeaturesExtensions
    {
        /// <summary>
        /// Whether the device reports its internal statuses.
        /// </summary>
        public static bool Statuses(this DeviceFeatures features)
        {
            return features.HasFlag(DeviceFeatures.InternalStatuses);
        }
    }
}
