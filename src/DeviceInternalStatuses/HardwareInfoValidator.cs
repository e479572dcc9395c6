/*
 * Reports whether a parameter id is an exception for the connected device's hardware info, checked
 * against a fixed list filled in the constructor. The device is looked up once, when the validator
 * is created.
 */
using System.Collections.Generic;
using System.Linq;
using UI.Core;
using UI.Core.Device;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class HardwareInfoValidator
    {
        private readonly List<HardwareExceptionItem> _hardwareExceptionItems;
        private readonly CurrentDevice _currentDevice = ResourceLocator.Find<CurrentDevice>("CurrentDevice", false);

        public HardwareInfoValidator()
        {
            _hardwareExceptionItems = new List<HardwareExceptionItem>();
            
            PopulateExceptions();
        }

        private void PopulateExceptions()
        {
            _hardwareExceptionItems.Add(new HardwareExceptionItem(777, "H3"));
        }

        public bool ContainsKey(uint parameterId)
        {
            // With no hardware info, no exception applies.
            if (_currentDevice.HardwareInfo == null || _currentDevice.HardwareInfo.Length == 0) return false;

            // True when an entry has this id and its marker appears in the hardware info; for
            // example, 777 matches when the info contains "H3".
            return _hardwareExceptionItems
                       .FirstOrDefault(x =>
                           x.ParameterId.Equals(parameterId) && _currentDevice.HardwareInfo.Contains(x.HardwareInfoParameter))
                   !=
                   null;
        }
    }
}
