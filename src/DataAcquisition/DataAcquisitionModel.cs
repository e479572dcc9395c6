/*
 * Holds the parts of two acquisition grids, an on-stop grid and a moving grid, each with Home,
 * Roaming and Unknown columns. The constructor creates every column header and row caption up
 * front with fixed keys and texts, and gives each grid an empty collection of DataAcquisitionItem
 * rows. The per-column value controls are separate properties that start null and must be filled
 * from outside. Every setter goes through the base class's SetProperty, so replacing a label,
 * control or collection takes the same path as any other change to this model.
 */
using System.Collections.ObjectModel;
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;

namespace FMB.Configurator.DataAcquisition
{
    public class DataAcquisitionModel:ConfigurableModelAbstract
    {
        /// <summary>
        /// Only labels and empty collections are created here. None of the ControlBase properties
        /// is set, so reading, say, HomeMinPeriodOnStop before something assigns it yields null.
        /// </summary>
        public DataAcquisitionModel()
        {
            // The first argument sorts labels into two groups: "daheader" for the three column
            // headers of each grid and "dalabel" for row captions. The header texts Home, Roaming
            // and Unknown repeat between the grids, so the onstop_ and moving_ prefixes in the
            // second argument are what keep the keys distinct.
            OnStopHomeLabelControl = LabelControl.Create("daheader", "onstop_home", "Home");
            OnStopRoamingLabelControl = LabelControl.Create("daheader", "onstop_roaming", "Roaming");
            OnStopUnknownLabelControl = LabelControl.Create("daheader", "onstop_unknown", "Unknown");

            // These are the three row captions of the on-stop grid. They match the three controls
            // each column has in the on-stop part of the region below: min period, min saved
            // records and send period.
            OnStopMinPeriodLabelControl = LabelControl.Create("dalabel", "onstop_min_period", "Min. period");
            OnStopMinSavedRecordsLabelControl = LabelControl.Create("dalabel", "onstop_min_saved_records", "Min. saved records");
            OnStopSendPeriodLabelControl = LabelControl.Create("dalabel", "onstop_send_period", "Send period");

            // The texts are the same as the on-stop headers, but these are separate instances
            // under moving_ keys rather than shared objects, so changing one grid's header leaves
            // the other alone.
            MovingHomeLabelControl = LabelControl.Create("daheader", "moving_home", "Home");
            MovingRoamingLabelControl = LabelControl.Create("daheader", "moving_roaming", "Roaming");
            MovingUnknownLabelControl = LabelControl.Create("daheader", "moving_unknown", "Unknown");

            // The moving grid has more rows than the stopped grid: distance, angle, speed delta
            // and speed source appear only here.
            MovingMinPeriodLabelControl = LabelControl.Create("dalabel", "moving_min_period", "Min. period");
            MovingMinDistanceLabelControl = LabelControl.Create("dalabel", "moving_min_distance", "Min. distance");
            MovingMinAngleLabelControl = LabelControl.Create("dalabel", "moving_min_angle", "Min. angle");
            MovingMinSpeedDeltaLabelControl = LabelControl.Create("dalabel", "moving_min_speed_delta", "Min. speed delta");
            MovingMinSpeedSourceLabelControl = LabelControl.Create("dalabel", "moving_min_speed_source", "Min. speed source");
            MovingMinSavedRecordsLabelControl = LabelControl.Create("dalabel", "moving_min_saved_records", "Min. saved records");
            // This completes the seven row captions of the moving grid, against three for the
            // on-stop grid.
            MovingSendPeriodLabelControl = LabelControl.Create("dalabel", "moving_send_period", "Send period");
            
            // Both collections start empty rather than null, so anything that enumerates them
            // right after construction sees zero rows instead of failing. Rows added later with
            // Add are announced through ObservableCollection's CollectionChanged, while swapping
            // in a whole new collection goes through the setter instead.
            OnStopItemCollection = new ObservableCollection<DataAcquisitionItem>();
            MovingItemCollection = new ObservableCollection<DataAcquisitionItem>();
        }
        /// <summary>
        /// Rows of the on-stop grid. Each DataAcquisitionItem supplies a row caption and one
        /// control per column.
        /// </summary>
        private ObservableCollection<DataAcquisitionItem> _onStopItemCollection;

        /// <summary>
        /// Setting a new collection replaces the entire row set. Code that kept a reference to the
        /// old collection keeps editing a list this model no longer holds.
        /// </summary>
        public ObservableCollection<DataAcquisitionItem> OnStopItemCollection
        {
            get { return _onStopItemCollection; }
            set { SetProperty(ref _onStopItemCollection, value); }
        }

        /// <summary>
        /// Rows of the moving grid. Keeping them in a separate collection lets the two grids hold
        /// different numbers of rows.
        /// </summary>
        private ObservableCollection<DataAcquisitionItem> _movingItemCollection;

        public ObservableCollection<DataAcquisitionItem> MovingItemCollection
        {
            get { return _movingItemCollection; }
            set { SetProperty(ref _movingItemCollection, value); }
        }


        #region OnStop

        /// <summary>
        /// Home column, on-stop grid: three controls, one for each on-stop row caption. The same
        /// block is repeated for the Roaming and Unknown columns further down.
        /// </summary>
        private ControlBase _homeMinPeriodOnStop;

        /// <summary>
        /// These properties are plain holders: the getter returns whatever was last set, or null,
        /// and no default control is ever created inside this class.
        /// </summary>
        public ControlBase HomeMinPeriodOnStop
        {
            get { return _homeMinPeriodOnStop; }
            set { SetProperty(ref _homeMinPeriodOnStop, value); }
        }

        private ControlBase _homeMinSavedRecordsOnStop;

        public ControlBase HomeMinSavedRecordsOnStop
        {
            get { return _homeMinSavedRecordsOnStop; }
            set { SetProperty(ref _homeMinSavedRecordsOnStop, value); }
        }
        
        private ControlBase _homeSendPeriodOnStop;

        public ControlBase HomeSendPeriodOnStop
        {
            get { return _homeSendPeriodOnStop; }
            set { SetProperty(ref _homeSendPeriodOnStop, value); }
        }
        
        
        /// <summary>
        /// Home column, moving grid: six controls in the order min period, min distance, min angle,
        /// min speed delta, min saved records and send period.
        /// </summary>
        private ControlBase _homeMinPeriodMoving;

        public ControlBase HomeMinPeriodMoving
        {
            get { return _homeMinPeriodMoving; }
            set { SetProperty(ref _homeMinPeriodMoving, value); }
        }

        private ControlBase _homeMinDistanceMoving;

        public ControlBase HomeMinDistanceMoving
        {
            get { return _homeMinDistanceMoving; }
            set { SetProperty(ref _homeMinDistanceMoving, value); }
        }
        
        private ControlBase _homeMinAngleMoving;

        public ControlBase HomeMinAngleMoving
        {
            get { return _homeMinAngleMoving; }
            set { SetProperty(ref _homeMinAngleMoving, value); }
        }
        
        private ControlBase _homeMinSpeedDeltaMoving;

        public ControlBase HomeMinSpeedDeltaMoving
        {
            get { return _homeMinSpeedDeltaMoving; }
            set { SetProperty(ref _homeMinSpeedDeltaMoving, value); }
        }
        
        private ControlBase _homeMinSavedRecordsMoving;

        public ControlBase HomeMinSavedRecordsMoving
        {
            get { return _homeMinSavedRecordsMoving; }
            set { SetProperty(ref _homeMinSavedRecordsMoving, value); }
        }
        
        private ControlBase _homeSendPeriodMoving;

        public ControlBase HomeSendPeriodMoving
        {
            get { return _homeSendPeriodMoving; }
            set { SetProperty(ref _homeSendPeriodMoving, value); }
        }



        /// <summary>
        /// Roaming column. It mirrors the Home block field for field, with three on-stop controls
        /// followed by six moving controls.
        /// </summary>
        private ControlBase _roamingMinPeriodOnStop;

        public ControlBase RoamingMinPeriodOnStop
        {
            get { return _roamingMinPeriodOnStop; }
            set { SetProperty(ref _roamingMinPeriodOnStop, value); }
        }

        private ControlBase _roamingMinSavedRecordsOnStop;

        public ControlBase RoamingMinSavedRecordsOnStop
        {
            get { return _roamingMinSavedRecordsOnStop; }
            set { SetProperty(ref _roamingMinSavedRecordsOnStop, value); }
        }
        
        private ControlBase _roamingSendPeriodOnStop;

        public ControlBase RoamingSendPeriodOnStop
        {
            get { return _roamingSendPeriodOnStop; }
            set { SetProperty(ref _roamingSendPeriodOnStop, value); }
        }
        
        
        /// <summary>
        /// These are the six moving-grid controls for the Roaming column, in the same order as the
        /// Home column's moving block.
        /// </summary>
        private ControlBase _roamingMinPeriodMoving;

        public ControlBase RoamingMinPeriodMoving
        {
            get { return _roamingMinPeriodMoving; }
            set { SetProperty(ref _roamingMinPeriodMoving, value); }
        }

        private ControlBase _roamingMinDistanceMoving;

        public ControlBase RoamingMinDistanceMoving
        {
            get { return _roamingMinDistanceMoving; }
            set { SetProperty(ref _roamingMinDistanceMoving, value); }
        }
        
        private ControlBase _roamingMinAngleMoving;

        public ControlBase RoamingMinAngleMoving
        {
            get { return _roamingMinAngleMoving; }
            set { SetProperty(ref _roamingMinAngleMoving, value); }
        }
        
        private ControlBase _roamingMinSpeedDeltaMoving;

        public ControlBase RoamingMinSpeedDeltaMoving
        {
            get { return _roamingMinSpeedDeltaMoving; }
            set { SetProperty(ref _roamingMinSpeedDeltaMoving, value); }
        }
        
        private ControlBase _roamingMinSavedRecordsMoving;

        public ControlBase RoamingMinSavedRecordsMoving
        {
            get { return _roamingMinSavedRecordsMoving; }
            set { SetProperty(ref _roamingMinSavedRecordsMoving, value); }
        }
        
        private ControlBase _roamingSendPeriodMoving;

        public ControlBase RoamingSendPeriodMoving
        {
            get { return _roamingSendPeriodMoving; }
            set { SetProperty(ref _roamingSendPeriodMoving, value); }
        }

        
        /// <summary>
        /// Unknown column, the third copy of the same nine controls. Adding a row to either grid
        /// means adding a matching property in all three column blocks and a caption in the
        /// constructor.
        /// </summary>
        private ControlBase _unknownMinPeriodOnStop;

        public ControlBase UnknownMinPeriodOnStop
        {
            get { return _unknownMinPeriodOnStop; }
            set { SetProperty(ref _unknownMinPeriodOnStop, value); }
        }

        private ControlBase _unknownMinSavedRecordsOnStop;

        public ControlBase UnknownMinSavedRecordsOnStop
        {
            get { return _unknownMinSavedRecordsOnStop; }
            set { SetProperty(ref _unknownMinSavedRecordsOnStop, value); }
        }
        
        private ControlBase _unknownSendPeriodOnStop;

        public ControlBase UnknownSendPeriodOnStop
        {
            get { return _unknownSendPeriodOnStop; }
            set { SetProperty(ref _unknownSendPeriodOnStop, value); }
        }
        
        
        /// <summary>
        /// These are the six moving-grid controls for the Unknown column, again in the same order
        /// as Home and Roaming.
        /// </summary>
        private ControlBase _unknownMinPeriodMoving;

        public ControlBase UnknownMinPeriodMoving
        {
            get { return _unknownMinPeriodMoving; }
            set { SetProperty(ref _unknownMinPeriodMoving, value); }
        }

        private ControlBase _unknownMinDistanceMoving;

        public ControlBase UnknownMinDistanceMoving
        {
            get { return _unknownMinDistanceMoving; }
            set { SetProperty(ref _unknownMinDistanceMoving, value); }
        }
        
        private ControlBase _unknownMinAngleMoving;

        public ControlBase UnknownMinAngleMoving
        {
            get { return _unknownMinAngleMoving; }
            set { SetProperty(ref _unknownMinAngleMoving, value); }
        }
        
        private ControlBase _unknownMinSpeedDeltaMoving;

        public ControlBase UnknownMinSpeedDeltaMoving
        {
            get { return _unknownMinSpeedDeltaMoving; }
            set { SetProperty(ref _unknownMinSpeedDeltaMoving, value); }
        }
        
        private ControlBase _unknownMinSavedRecordsMoving;

        public ControlBase UnknownMinSavedRecordsMoving
        {
            get { return _unknownMinSavedRecordsMoving; }
            set { SetProperty(ref _unknownMinSavedRecordsMoving, value); }
        }
        
        private ControlBase _unknownSendPeriodMoving;

        public ControlBase UnknownSendPeriodMoving
        {
            get { return _unknownSendPeriodMoving; }
            set { SetProperty(ref _unknownSendPeriodMoving, value); }
        }
        #endregion

        #region LABELS
        /// <summary>
        /// Every label property below is assigned once in the constructor. The setter allows a
        /// consumer to replace a label later through the same SetProperty path.
        /// </summary>
        private LabelControl _onStopHomeLabelControl;
        public LabelControl OnStopHomeLabelControl
        {
            get { return _onStopHomeLabelControl; }
            set { SetProperty(ref _onStopHomeLabelControl, value); }
        }

        private LabelControl _onStopRoamingLabelControl;
        public LabelControl OnStopRoamingLabelControl
        {
            get { return _onStopRoamingLabelControl; }
            set { SetProperty(ref _onStopRoamingLabelControl, value); }
        }

        private LabelControl _onStopUnknownLabelControl;
        public LabelControl OnStopUnknownLabelControl
        {
            get { return _onStopUnknownLabelControl; }
            set { SetProperty(ref _onStopUnknownLabelControl, value); }
        }

        /// <summary>
        /// The moving grid's headers are held apart from the on-stop headers, matching the separate
        /// instances the constructor creates.
        /// </summary>
        private LabelControl _movingHomeLabelControl;
        public LabelControl MovingHomeLabelControl
        {
            get { return _movingHomeLabelControl; }
            set { SetProperty(ref _movingHomeLabelControl, value); }
        }

        private LabelControl _movingRoamingLabelControl;
        public LabelControl MovingRoamingLabelControl
        {
            get { return _movingRoamingLabelControl; }
            set { SetProperty(ref _movingRoamingLabelControl, value); }
        }

        private LabelControl _movingUnknownLabelControl;
        public LabelControl MovingUnknownLabelControl
        {
            get { return _movingUnknownLabelControl; }
            set { SetProperty(ref _movingUnknownLabelControl, value); }
        }

        /// <summary>
        /// Captions that both grids use are declared in pairs, on-stop first and then moving. Each
        /// grid still gets its own instance and key.
        /// </summary>
        private LabelControl _onStopMinPeriodLabelControl;
        public LabelControl OnStopMinPeriodLabelControl
        {
            get { return _onStopMinPeriodLabelControl; }
            set { SetProperty(ref _onStopMinPeriodLabelControl, value); }
        }

        private LabelControl _movingMinPeriodLabelControl;
        public LabelControl MovingMinPeriodLabelControl
        {
            get { return _movingMinPeriodLabelControl; }
            set { SetProperty(ref _movingMinPeriodLabelControl, value); }
        }

        private LabelControl _onStopMinSavedRecordsLabelControl;
        public LabelControl OnStopMinSavedRecordsLabelControl
        {
            get { return _onStopMinSavedRecordsLabelControl; }
            set { SetProperty(ref _onStopMinSavedRecordsLabelControl, value); }
        }


        private LabelControl _movingMinSavedRecordsLabelControl;
        public LabelControl MovingMinSavedRecordsLabelControl
        {
            get { return _movingMinSavedRecordsLabelControl; }
            set { SetProperty(ref _movingMinSavedRecordsLabelControl, value); }
        }

        private LabelControl _onStopSendPeriodLabelControl;
        public LabelControl OnStopSendPeriodLabelControl
        {
            get { return _onStopSendPeriodLabelControl; }
            set { SetProperty(ref _onStopSendPeriodLabelControl, value); }
        }

        private LabelControl _movingSendPeriodLabelControl;
        public LabelControl MovingSendPeriodLabelControl
        {
            get { return _movingSendPeriodLabelControl; }
            set { SetProperty(ref _movingSendPeriodLabelControl, value); }
        }

        /// <summary>
        /// Captions from here on exist only for the moving grid. Each is created in the constructor
        /// with the "dalabel" group.
        /// </summary>
        private LabelControl _movingMinDistanceLabelControl;
        public LabelControl MovingMinDistanceLabelControl
        {
            get { return _movingMinDistanceLabelControl; }
            set { SetProperty(ref _movingMinDistanceLabelControl, value); }
        }

        private LabelControl _movingMinAngleLabelControl;
        public LabelControl MovingMinAngleLabelControl
        {
            get { return _movingMinAngleLabelControl; }
            set { SetProperty(ref _movingMinAngleLabelControl, value); }
        }

        private LabelControl _movingMinSpeedDeltaLabelControl;
        public LabelControl MovingMinSpeedDeltaLabelControl
        {
            get { return _movingMinSpeedDeltaLabelControl; }
            set { SetProperty(ref _movingMinSpeedDeltaLabelControl, value); }
        }

        /// <summary>
        /// This is the last of the moving-only captions, created in the constructor under the
        /// moving_min_speed_source key.
        /// </summary>
        private LabelControl _movingMinSpeedSourceLabelControl;
        public LabelControl MovingMinSpeedSourceLabelControl
        {
            get { return _movingMinSpeedSourceLabelControl; }
            set { SetProperty(ref _movingMinSpeedSourceLabelControl, value); }
        }
        #endregion
    }
}
