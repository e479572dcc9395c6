/*
 * Decides from a dictionary of internal statuses, keyed by number, whether a CAN source, an OBD
 * source or neither is present. When presence flags are supported, the two presence entries decide
 * and CAN is checked first. Otherwise CAN wins when program number and software version are both
 * set and nonzero, and OBD when the VIN is non-empty and the protocol is nonzero.
 */
using System.Collections.Generic;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class IoStatusesTypeValidator : IIoStatusesTypeValidator
    {
        public IoStatusesType Validate(Dictionary<uint, InternalStatus> internalStatuses, bool lvCanObdPresenceSupported)
        {
            // These four lookups run in both branches, so the dictionary must hold all four keys
            // even when presence flags are used; a missing key throws.
            InternalStatus programNumber = internalStatuses[552u];
            InternalStatus softwareVersion = internalStatuses[553u];
            InternalStatus obdVin = internalStatuses[550u];
            InternalStatus obdProtocol = internalStatuses[551u];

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

            if (programNumber.Value != null && softwareVersion.Value != null && !programNumber.Value.Equals((ushort)0) && !softwareVersion.Value.Equals((uint)0))
            {
                return IoStatusesType.Can;
            }

            if (obdVin.Value != null && obdProtocol.Value != null && !obdVin.Value.Equals(string.Empty) && !obdProtocol.Value.Equals((byte)0))
            {
                return IoStatusesType.Obd;
            }

            return IoStatusesType.None;
        }
    }
}
