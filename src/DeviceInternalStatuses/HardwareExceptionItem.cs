/*
 * Immutable pair of a uint parameter id and a hardware info string, both set once by the
 * constructor and read-only afterwards.
 */
using System;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class HardwareExceptionItem
    {
        public UInt32   ParameterId             { get; }
        public string   HardwareInfoParameter   { get; }

        public HardwareExceptionItem(uint parameterId, string hardwareInfoParameter)
        {
            this.ParameterId = parameterId;
            this.HardwareInfoParameter = hardwareInfoParameter;
        }
    }
}
