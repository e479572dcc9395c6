/*
 * Builds the data-acquisition page from a DataAcquisitionConfiguration. CreateControls turns each
 * per-network setting that the configuration supplies into an integer up-down control on Model. It
 * wires that control's visibility and enabled state to another control through the shared
 * Messenger. It then groups the controls into on-stop and moving table rows, each with home,
 * roaming and unknown cells, and leaves all other UI controls to the generic generator. HasErrors
 * reads those rows, so a page's validity includes every table cell once CreateControls has filled
 * them.
 */
using System.Linq;
using System.Windows;
using Configuration.Generator.Shared.XmlModels;
using UI.Core.Converters;
using UI.Core.EventMessenger;
using UI.Core.Factory.Controls;
using UI.Core.Interfaces;
using Result = Teltonika.Functional.Result;

namespace FMB.Configurator.DataAcquisition
{
	public class DataAcquisitionViewModel : ConfigurableViewModelAbstract<DataAcquisitionConfiguration, DataAcquisitionModel>
	{
		/// <summary>
		/// Backing field for Model. It is written only through the property setter, so every
		/// replacement goes through SetProperty.
		/// </summary>
		private DataAcquisitionModel _model;

	    /// <summary>
	    /// Because the property is sealed, the constructor's assignment below always runs this
	    /// setter and never a subclass override.
	    /// </summary>
	    public sealed override DataAcquisitionModel Model
	    {
	        get { return _model; }
	        set { SetProperty(ref _model, value, "Model"); }
	    }

        /// <summary>
        /// Creates an empty model so that Model and its row collections exist before CreateControls
        /// runs. HasErrors dereferences Model and its collections without a null check.
        /// </summary>
        public DataAcquisitionViewModel()
        {
            Model = new DataAcquisitionModel();
        }

        /// <summary>
        /// The tables' cells block leaving the page as its other controls do.
        /// </summary>
        public override bool HasErrors => base.HasErrors || Model.OnStopItemCollection.Concat(Model.MovingItemCollection)
            .SelectMany(x => new[] { x.Home, x.Roaming, x.Unknown }).Any(x => x != null && x.HasErrors);

        /// <summary>
        /// Fills Model from the configuration in three stages: create up to 27 setting controls
        /// (on-stop period, saved records and send period, then moving period, distance, angle,
        /// speed delta, saved records and send period, each for home, roaming and unknown), then
        /// group them into table rows, then generate the remaining controls. The order matters
        /// because the rows capture whatever control references exist at the moment they are built.
        /// </summary>
        public Result CreateControls(DataAcquisitionConfiguration configuration)
        {
            // Every block below follows this pattern. A null definition means the setting is not
            // offered, so no control is made and the model property keeps its earlier value.
            // Otherwise the control is created first and only then handed to
            // SetVisibilityDependency, which needs the instance to subscribe.
            if (configuration.HomeMinPeriodOnStopUiControl != null)
            {
                Model.HomeMinPeriodOnStop = IntegerUpDownControl.Create(configuration.HomeMinPeriodOnStopUiControl);
                SetVisibilityDependency(configuration.HomeMinPeriodOnStopUiControl, Model.HomeMinPeriodOnStop);
            }

            if (configuration.RoamingMinPeriodOnStopUiControl != null)
            {
                Model.RoamingMinPeriodOnStop = IntegerUpDownControl.Create(configuration.RoamingMinPeriodOnStopUiControl);
                SetVisibilityDependency(configuration.RoamingMinPeriodOnStopUiControl, Model.RoamingMinPeriodOnStop);
            }

            if (configuration.UnknownMinPeriodOnStopUiControl != null)
            {
                Model.UnknownMinPeriodOnStop = IntegerUpDownControl.Create(configuration.UnknownMinPeriodOnStopUiControl);
                SetVisibilityDependency(configuration.UnknownMinPeriodOnStopUiControl, Model.UnknownMinPeriodOnStop);
            }

            if (configuration.HomeMinSavedRecordsOnStopUiControl != null)
            {
                Model.HomeMinSavedRecordsOnStop = IntegerUpDownControl.Create(configuration.HomeMinSavedRecordsOnStopUiControl);
                SetVisibilityDependency(configuration.HomeMinSavedRecordsOnStopUiControl, Model.HomeMinSavedRecordsOnStop);
            }

            if (configuration.RoamingMinSavedRecordsOnStopUiControl != null)
            {
                Model.RoamingMinSavedRecordsOnStop = IntegerUpDownControl.Create(configuration.RoamingMinSavedRecordsOnStopUiControl);
                SetVisibilityDependency(configuration.RoamingMinSavedRecordsOnStopUiControl, Model.RoamingMinSavedRecordsOnStop);
            }

            if (configuration.UnknownMinSavedRecordsOnStopUiControl != null)
            {
                Model.UnknownMinSavedRecordsOnStop = IntegerUpDownControl.Create(configuration.UnknownMinSavedRecordsOnStopUiControl);
                SetVisibilityDependency(configuration.UnknownMinSavedRecordsOnStopUiControl, Model.UnknownMinSavedRecordsOnStop);
            }

            if (configuration.HomeSendPeriodOnStopUiControl != null)
            {
                Model.HomeSendPeriodOnStop = IntegerUpDownControl.Create(configuration.HomeSendPeriodOnStopUiControl);
                SetVisibilityDependency(configuration.HomeSendPeriodOnStopUiControl, Model.HomeSendPeriodOnStop);
            }

            if (configuration.RoamingSendPeriodOnStopUiControl != null)
            {
                Model.RoamingSendPeriodOnStop = IntegerUpDownControl.Create(configuration.RoamingSendPeriodOnStopUiControl);
                SetVisibilityDependency(configuration.RoamingSendPeriodOnStopUiControl, Model.RoamingSendPeriodOnStop);
            }

            if (configuration.UnknownSendPeriodOnStopUiControl != null)
            {
                Model.UnknownSendPeriodOnStop = IntegerUpDownControl.Create(configuration.UnknownSendPeriodOnStopUiControl);
                SetVisibilityDependency(configuration.UnknownSendPeriodOnStopUiControl, Model.UnknownSendPeriodOnStop);
            }

            // From here on come the moving-state settings. Their definition properties end in
            // either Control or UiControl, and they are read as named.
            if (configuration.HomeMinPeriodMovingControl != null)
            {
                Model.HomeMinPeriodMoving = IntegerUpDownControl.Create(configuration.HomeMinPeriodMovingControl);
                SetVisibilityDependency(configuration.HomeMinPeriodMovingControl, Model.HomeMinPeriodMoving);
            }

            if (configuration.RoamingMinPeriodMovingControl != null)
            {
                Model.RoamingMinPeriodMoving = IntegerUpDownControl.Create(configuration.RoamingMinPeriodMovingControl);
                SetVisibilityDependency(configuration.RoamingMinPeriodMovingControl, Model.RoamingMinPeriodMoving);
            }

            if (configuration.UnknownMinPeriodMovingControl != null)
            {
                Model.UnknownMinPeriodMoving = IntegerUpDownControl.Create(configuration.UnknownMinPeriodMovingControl);
                SetVisibilityDependency(configuration.UnknownMinPeriodMovingControl, Model.UnknownMinPeriodMoving);
            }

            if (configuration.HomeMinDistanceMovingUiControl != null)
            {
                Model.HomeMinDistanceMoving = IntegerUpDownControl.Create(configuration.HomeMinDistanceMovingUiControl);
                SetVisibilityDependency(configuration.HomeMinDistanceMovingUiControl, Model.HomeMinDistanceMoving);
            }

            if (configuration.RoamingMinDistanceMovingUiControl != null)
            {
                Model.RoamingMinDistanceMoving = IntegerUpDownControl.Create(configuration.RoamingMinDistanceMovingUiControl);
                SetVisibilityDependency(configuration.RoamingMinDistanceMovingUiControl, Model.RoamingMinDistanceMoving);
            }

            if (configuration.UnknownMinDistanceMovingUiControl != null)
            {
                Model.UnknownMinDistanceMoving = IntegerUpDownControl.Create(configuration.UnknownMinDistanceMovingUiControl);
                SetVisibilityDependency(configuration.UnknownMinDistanceMovingUiControl, Model.UnknownMinDistanceMoving);
            }

            if (configuration.HomeMinAngleMovingUiControl != null)
            {
                Model.HomeMinAngleMoving = IntegerUpDownControl.Create(configuration.HomeMinAngleMovingUiControl);
                SetVisibilityDependency(configuration.HomeMinAngleMovingUiControl, Model.HomeMinAngleMoving);
            }

            if (configuration.RoamingMinAngleMovingUiControl != null)
            {
                Model.RoamingMinAngleMoving = IntegerUpDownControl.Create(configuration.RoamingMinAngleMovingUiControl);
                SetVisibilityDependency(configuration.RoamingMinAngleMovingUiControl, Model.RoamingMinAngleMoving);
            }

            if (configuration.UnknownMinAngleMovingUiControl != null)
            {
                Model.UnknownMinAngleMoving = IntegerUpDownControl.Create(configuration.UnknownMinAngleMovingUiControl);
                SetVisibilityDependency(configuration.UnknownMinAngleMovingUiControl, Model.UnknownMinAngleMoving);
            }

            if (configuration.HomeMinSpeedDeltaMovingUiControl != null)
            {
                Model.HomeMinSpeedDeltaMoving = IntegerUpDownControl.Create(configuration.HomeMinSpeedDeltaMovingUiControl);
                SetVisibilityDependency(configuration.HomeMinSpeedDeltaMovingUiControl, Model.HomeMinSpeedDeltaMoving);
            }

            if (configuration.RoamingMinSpeedDeltaMovingUiControl != null)
            {
                Model.RoamingMinSpeedDeltaMoving = IntegerUpDownControl.Create(configuration.RoamingMinSpeedDeltaMovingUiControl);
                SetVisibilityDependency(configuration.RoamingMinSpeedDeltaMovingUiControl, Model.RoamingMinSpeedDeltaMoving);
            }

            if (configuration.UnknownMinSpeedDeltaMovingUiControl != null)
            {
                Model.UnknownMinSpeedDeltaMoving = IntegerUpDownControl.Create(configuration.UnknownMinSpeedDeltaMovingUiControl);
                SetVisibilityDependency(configuration.UnknownMinSpeedDeltaMovingUiControl, Model.UnknownMinSpeedDeltaMoving);
            }

            if (configuration.HomeMinSavedRecordsMovingUiControl != null)
            {
                Model.HomeMinSavedRecordsMoving = IntegerUpDownControl.Create(configuration.HomeMinSavedRecordsMovingUiControl);
                SetVisibilityDependency(configuration.HomeMinSavedRecordsMovingUiControl, Model.HomeMinSavedRecordsMoving);
            }

            if (configuration.RoamingMinSavedRecordsMovingUiControl != null)
            {
                Model.RoamingMinSavedRecordsMoving = IntegerUpDownControl.Create(configuration.RoamingMinSavedRecordsMovingUiControl);
                SetVisibilityDependency(configuration.RoamingMinSavedRecordsMovingUiControl, Model.RoamingMinSavedRecordsMoving);
            }

            if (configuration.UnknownMinSavedRecordsMovingUiControl != null)
            {
                Model.UnknownMinSavedRecordsMoving = IntegerUpDownControl.Create(configuration.UnknownMinSavedRecordsMovingUiControl);
                SetVisibilityDependency(configuration.UnknownMinSavedRecordsMovingUiControl, Model.UnknownMinSavedRecordsMoving);
            }

            if (configuration.HomeSendPeriodMovingUiControl != null)
            {
                Model.HomeSendPeriodMoving = IntegerUpDownControl.Create(configuration.HomeSendPeriodMovingUiControl);
                SetVisibilityDependency(configuration.HomeSendPeriodMovingUiControl, Model.HomeSendPeriodMoving);
            }

            if (configuration.RoamingSendPeriodMovingUiControl != null)
            {
                Model.RoamingSendPeriodMoving = IntegerUpDownControl.Create(configuration.RoamingSendPeriodMovingUiControl);
                SetVisibilityDependency(configuration.RoamingSendPeriodMovingUiControl, Model.RoamingSendPeriodMoving);
            }

            if (configuration.UnknownSendPeriodMovingUiControl != null)
            {
                Model.UnknownSendPeriodMoving = IntegerUpDownControl.Create(configuration.UnknownSendPeriodMovingUiControl);
                SetVisibilityDependency(configuration.UnknownSendPeriodMovingUiControl, Model.UnknownSendPeriodMoving);
            }

            // Each row copies the current control references into its cells, so this must come
            // after all the creation blocks above. A cell whose setting was skipped holds whatever
            // the model property held, possibly null, and HasErrors ignores null cells. Rows are
            // appended, not replaced, so a second call would add a second set of rows.
            Model.OnStopItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.OnStopMinPeriodLabelControl,
                    Home = Model.HomeMinPeriodOnStop,
                    Roaming = Model.RoamingMinPeriodOnStop,
                    Unknown = Model.UnknownMinPeriodOnStop
                }
            );

            Model.OnStopItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.OnStopMinSavedRecordsLabelControl,
                    Home = Model.HomeMinSavedRecordsOnStop,
                    Roaming = Model.RoamingMinSavedRecordsOnStop,
                    Unknown = Model.UnknownMinSavedRecordsOnStop
                }
            );

            Model.OnStopItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.OnStopSendPeriodLabelControl,
                    Home = Model.HomeSendPeriodOnStop,
                    Roaming = Model.RoamingSendPeriodOnStop,
                    Unknown = Model.UnknownSendPeriodOnStop
                }
            );

            // Rows are added to the moving table in a fixed order: minimum period, distance,
            // angle, speed delta, saved records, then send period. This mirrors the three on-stop
            // rows added above.
            Model.MovingItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.MovingMinPeriodLabelControl,
                    Home = Model.HomeMinPeriodMoving,
                    Roaming = Model.RoamingMinPeriodMoving,
                    Unknown = Model.UnknownMinPeriodMoving
                }
            );

            Model.MovingItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.MovingMinDistanceLabelControl,
                    Home = Model.HomeMinDistanceMoving,
                    Roaming = Model.RoamingMinDistanceMoving,
                    Unknown = Model.UnknownMinDistanceMoving
                }
            );

            Model.MovingItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.MovingMinAngleLabelControl,
                    Home = Model.HomeMinAngleMoving,
                    Roaming = Model.RoamingMinAngleMoving,
                    Unknown = Model.UnknownMinAngleMoving
                }
            );

            Model.MovingItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.MovingMinSpeedDeltaLabelControl,
                    Home = Model.HomeMinSpeedDeltaMoving,
                    Roaming = Model.RoamingMinSpeedDeltaMoving,
                    Unknown = Model.UnknownMinSpeedDeltaMoving
                }
            );

            Model.MovingItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.MovingMinSavedRecordsLabelControl,
                    Home = Model.HomeMinSavedRecordsMoving,
                    Roaming = Model.RoamingMinSavedRecordsMoving,
                    Unknown = Model.UnknownMinSavedRecordsMoving
                }
            );

            Model.MovingItemCollection.Add(
                new DataAcquisitionItem()
                {
                    RowName = Model.MovingSendPeriodLabelControl,
                    Home = Model.HomeSendPeriodMoving,
                    Roaming = Model.RoamingSendPeriodMoving,
                    Unknown = Model.UnknownSendPeriodMoving
                }
            );

            // All other controls listed in configuration.UiControls come from the shared
            // generator. Its result replaces Model.Controls as a whole rather than merging with
            // it.
            Model.Controls = Generators.GenerateControls(configuration.UiControls);

            // There is no failure path here: a missing definition is skipped, not reported, and
            // any exception from control creation propagates instead of becoming a failed Result.
            return Result.Ok();
        }

        /// <summary>
        /// Registers up to four Messenger subscriptions for one control, all keyed on the same
        /// source id, VisibilityDependOnId. Each subscription passes the target control, a selector
        /// for the property to drive, a converter and the definition's value string. Subscriptions
        /// are registered only for the value strings that are set.
        /// </summary>
        private static void SetVisibilityDependency(UiControl uiControl, ControlBase control)
        {
            // An id of zero or below means the control depends on nothing. For example, with
            // VisibilityDependOnId = 0 and EnableOnValues set, nothing is subscribed, because the
            // enable and disable rules also take their source id from this field.
            if (uiControl.VisibilityDependOnId <= 0) return;

            // Drives Visibility through ControlVisibilityConverter using the values in
            // VisibilityDependOnValues.
            if (!string.IsNullOrEmpty(uiControl.VisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, Visibility>(
                    control,
                    x => x.Visibility,
                    uiControl.VisibilityDependOnId,
                    new ControlVisibilityConverter(),
                    uiControl.VisibilityDependOnValues
                );
            }

            // This also targets Visibility, but through ControlInvisibilityConverter with the
            // inverse value list. When both strings are set, two subscriptions write the same
            // property from the same source.
            if (!string.IsNullOrEmpty(uiControl.InvisibilityDependOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, Visibility>(
                    control,
                    x => x.Visibility,
                    uiControl.VisibilityDependOnId,
                    new ControlInvisibilityConverter(),
                    uiControl.InvisibilityDependOnValues
                );
            }

            // The enable and disable rules drive the Disabled flag rather than Visibility. They
            // still take their source control id from VisibilityDependOnId.
            if (!string.IsNullOrEmpty(uiControl.EnableOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, bool>(
                    control,
                    x => x.Disabled,
                    uiControl.VisibilityDependOnId,
                    new EnableControlConverter(),
                    uiControl.EnableOnValues
                );
            }

            // Like the enable rule, this writes Disabled, so setting both EnableOnValues and
            // DisableOnValues gives two subscriptions on that one flag.
            if (!string.IsNullOrEmpty(uiControl.DisableOnValues))
            {
                Messenger.Instance.Subscribe<ControlBase, bool>(
                    control,
                    x => x.Disabled,
                    uiControl.VisibilityDependOnId,
                    new DisableControlConverter(),
                    uiControl.DisableOnValues
                );
            }
        }
    }
}
