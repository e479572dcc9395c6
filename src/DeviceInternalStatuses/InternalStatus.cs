/*
 * Holds one status entry with a name, value, group, tooltip and visibility, and each setter goes
 * through the base Model's SetProperty under its own property name. Entries built without a value
 * start Collapsed, and those given a value start Visible. The tooltip key is built from the name,
 * and Clone copies all five stored fields into a new object.
 */
using System.Windows;
using Teltonika.Wpf.Localization;

namespace FMB.Configurator.DeviceInternalStatuses
{
    using Teltonika.WPF.Base;

    public class InternalStatus : Model
    {
        #region Fields
        private Visibility _visibility;
        private InternalStatusGroup _group;
        private object _value;
        private string _name;
        private string _toolTip;
        #endregion

        #region Properties
        public Visibility Visibility
        {
            get { return _visibility; }

            set { this.SetProperty(ref this._visibility, value, nameof(Visibility)); }
        }

        public InternalStatusGroup Group
        {
            get { return _group; }

            set { this.SetProperty(ref this._group, value, nameof(Group)); }
        }

        public object Value
        {
            get { return _value; }

            set { this.SetProperty(ref this._value, value, nameof(Value)); }
        }

        public string Name
        {
            get { return _name; }

            set { this.SetProperty(ref this._name, value, nameof(Name)); }
        }

        /// <summary>
        /// The name as the screen and the export show it: its translation, else the name itself.
        /// </summary>
        public string TranslatedName => LanguageDictionary.Current.Translate(Name, null, Name);

        public string ToolTip
        {
            get { return _toolTip; }

            set { this.SetProperty(ref this._toolTip, value, nameof(ToolTip)); }
        }
        #endregion

        #region Constructors
        public InternalStatus()
        {
            // Instances made by the parameterless constructor, including every Clone, start hidden
            // until Visibility is set again.
            this.Visibility = Visibility.Collapsed;
        }

        public InternalStatus(string name, InternalStatusGroup group)
        {
            this.Visibility = Visibility.Collapsed;
            this.Group = group;
            this.Name = name;
            // The tooltip key is the name plus ".tooltip", so "Voltage" gives "Voltage.tooltip";
            // it is fixed here and does not follow later changes to Name.
            this.ToolTip = this.Name + ".tooltip";
        }

        public InternalStatus(string name, object value)
        {
            this.Visibility = Visibility.Visible;
            this.Name = name;
            this.Value = value;
            this.ToolTip = this.Name + ".tooltip";
        }

        public InternalStatus(string name, object value, InternalStatusGroup group)
        {
            this.Visibility = Visibility.Visible;
            this.Group = group;
            this.Name = name;
            this.Value = value;
            this.ToolTip = this.Name + ".tooltip";
        }
        #endregion

        #region Methodes
        public InternalStatus Clone()
        {
            // Clone uses the parameterless constructor, so ToolTip is copied as stored rather than
            // rebuilt from Name, and Value is copied as a reference, so both objects share the
            // same value instance.
            return new InternalStatus()
            {
                Value = this.Value,
                Group = this.Group,
                ToolTip = this.ToolTip,
                Visibility = this.Visibility,
                Name = this.Name
            };
        }
        #endregion
    }
}
