/*
 * Describes one row of a three-column settings grid: a caption naming the row and one editable
 * control for each of the Home, Roaming and Unknown columns, each stored through the base class's
 * SetProperty.
 */
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;

namespace FMB.Configurator.DataAcquisition
{
    public class DataAcquisitionItem:ConfigurableModelAbstract
    {
        /// <summary>
        /// Row caption. It and the three ControlBase cells below all start null until someone
        /// assigns them.
        /// </summary>
        private LabelControl _rowName;

        public LabelControl RowName
        {
            get { return _rowName; }
            set { SetProperty(ref _rowName, value); }
        }

        private ControlBase _home;

        public ControlBase Home
        {
            get { return _home; }
            set { SetProperty(ref _home, value); }
        }
        
        private ControlBase _roaming;

        public ControlBase Roaming
        {
            get { return _roaming; }
            set { SetProperty(ref _roaming, value); }
        }
        
        private ControlBase _unknown;

        public ControlBase Unknown
        {
            get { return _unknown; }
            set { SetProperty(ref _unknown, value); }
        }
    }
}
