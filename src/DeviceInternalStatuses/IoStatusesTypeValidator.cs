using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses
{
    /// <summary>
    /// Works out the vehicle data source from the device's internal statuses.
    /// </summary>
    public class IoStatusesTypeValidator : IIoStatusesTypeValidator
    {
        /// <summary>
        /// Statuses 550 to 553 must be present even when only the presence flags are used, because
        /// the dictionary indexer throws KeyNotFoundException on a missing key.
        /// </summary>
        public IoStatusesType Validate(Dictionary<uint, InternalStatus> internalStatuses, bool lvCanObdPresenceSupported)
        {
            InternalStatus maskRx = internalStatuses[552u];
            InternalStatus filterRx = internalStatuses[553u];
            InternalStatus idRx = internalStatuses[550u];
            InternalStatus idLengthRx = internalStatuses[551u];

            if (lvCanObdPresenceSupported)
            {
                InternalStatus canPresence = internalStatuses[790u];
                InternalStatus obdPresence = internalStatuses[789u];
                
                if (canPresence.Value != null && canPresence.Value.Equals((byte)1))
                {
                    return IoStatusesType.Can;
                }
                
                if (obdPresence.Value != null && obdPresence.Value.Equals((byte)1))
                {
                    return IoStatusesType.Obd;
                }

                return IoStatusesType.None;
            }

            // Equals on a boxed value also compares its type, so a zero stored as a different
            // numeric type is treated as non-zero.
            if (maskRx.Value != null && filterRx.Value != null && !maskRx.Value.Equals((ushort)0) && !filterRx.Value.Equals((uint)0))
            {
                return IoStatusesType.Can;
            }

            if (idRx.Value != null && idLengthRx.Value != null && !idRx.Value.Equals(string.Empty) && !idLengthRx.Value.Equals((byte)0))
            {
                return IoStatusesType.Obd;
            }

            return IoStatusesType.None;
        }
    }
}
