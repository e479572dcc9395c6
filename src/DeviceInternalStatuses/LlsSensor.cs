/*
 * Sensor with an integer id and a name that the constructor fixes, because both setters are
 * private; the constructor still routes them through SetProperty like the other models'
 * properties.
 */
namespace FMB.Configurator.DeviceInternalStatuses
{
    using Teltonika.WPF.Base;

    public class LlsSensor : Model
    {
        #region Fields
        private int _Id;
        private string _name;
        #endregion

        #region Constructore
        public LlsSensor(int id, string name)
        {
            Id = id;
            Name = name;
        }
        #endregion

        #region Properties
        public int Id
        {
            get { return _Id; }

            private set { this.SetProperty(ref this._Id, value, nameof(Id)); }
        }

        public string Name
        {
            get { return _name; }

            private set { this.SetProperty(ref this._name, value, nameof(Name)); }
        }
        #endregion
    }
}
