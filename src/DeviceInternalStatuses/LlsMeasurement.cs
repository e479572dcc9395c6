/*
 * Pairs a user value with a device value, both doubles that start at 0 and are set through the
 * base Model's SetProperty under their own property names.
 */
using Teltonika.WPF.Base;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class LlsMeasurement : Model
    {
        #region Fields
        private double _userValue;
        private double _deviceValue;
        #endregion

        #region Properties
        public double UserValue
        {
            get { return _userValue; }
            set { this.SetProperty(ref this._userValue, value, nameof(UserValue)); }
        }

        public double DeviceValue
        {
            get { return _deviceValue; }
            set { this.SetProperty(ref this._deviceValue, value, nameof(DeviceValue)); }
        }
        #endregion
    }
}
