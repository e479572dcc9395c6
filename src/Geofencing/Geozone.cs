/*
 * Describes one geofence zone as a set of editor controls (priority, event settings, shape type,
 * corner coordinates, radius, polygon, speed limit, SMS target and text, delay) plus selection and
 * zoom flags for the view. The coordinate, radius, shape type and polygon setters subscribe to
 * change events of the object they receive. They re-raise those events as a change of the zone's
 * own property, so anything bound to the zone notices edits made inside a control. Reset returns
 * each assigned control to its default and clears Zoom, skipping controls that were never set.
 */
using Teltonika.WPF.Base;
using UI.Core.Factory.Controls;

namespace FMB.Configurator.Geofencing
{
    public class Geozone : Model
    {
        private ushort _id;
        private int _humanReadableId;
        private StateSwitchControl _priority;
        private StateSwitchControl _eventType;
        private StateSwitchControl _eventOnly;
        private IntegerUpDownControl _frameBorder;
        private StateSwitchControl _overspeeding;
        private bool _isSelected;
        private DoubleUpDownControl _x1;
        private DoubleUpDownControl _x2;
        private DoubleUpDownControl _y1;
        private DoubleUpDownControl _y2;
        private IntegerUpDownControl _radius;
        private StateSwitchControl _shapeType;
        private IntegerUpDownControl _maxAllowedSpeed;
        private ComboBoxControl _sendSmsTo;
        private TextBoxControl _smsText;
        private PolygonShape _polygonShape;
        private IntegerUpDownControl _delay;
        private bool _zoom;

        /// <summary>
        /// The displayed number is one more than the stored id, so zone 0 shows as 1; the sum is an
        /// int, so an id of 65535 gives 65536 without wrapping.
        /// </summary>
        public Geozone(ushort id)
        {
            Id = id;
            HumanReadableId = id + 1;
        }

        public ushort Id
        {
            get { return _id; }
            set { SetProperty(ref _id, value); }
        }

        public int HumanReadableId
        {
            get { return _humanReadableId; }
            set { SetProperty(ref _humanReadableId, value); }
        }

        public StateSwitchControl Priority
        {
            get { return _priority; }
            set { SetProperty(ref _priority, value); }
        }

        public StateSwitchControl EventType
        {
            get { return _eventType; }
            set { SetProperty(ref _eventType, value); }
        }

        public StateSwitchControl EventOnly
        {
            get { return _eventOnly; }
            set { SetProperty(ref _eventOnly, value); }
        }

        public IntegerUpDownControl FrameBorder
        {
            get { return _frameBorder; }
            set { SetProperty(ref _frameBorder, value); }
        }

        public StateSwitchControl Overspeeding
        {
            get { return _overspeeding; }
            set { SetProperty(ref _overspeeding, value); }
        }

        /// <summary>
        /// Reset does not touch IsSelected, so a reset zone keeps its selection state.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { SetProperty(ref _isSelected, value); }
        }

        public DoubleUpDownControl X1
        {
            get { return _x1; }
            set
            {
                // The callback hooks the new control's Property.PropertyChanged, so a change of
                // the value inside the control is reported as a change of X1; X2, Y1, Y2, Radius
                // and ShapeType follow the same pattern.
                SetProperty(ref _x1, value, () =>
                {

                    // Sender and arguments are ignored, so any property change on the inner value,
                    // whichever property it names, raises X1.
                    _x1.Property.PropertyChanged += (s, a) => OnPropertyChanged(nameof(X1));
                });
            }
        }
        public DoubleUpDownControl X2
        {
            get { return _x2; }
            set { SetProperty(ref _x2, value, () => { _x2.Property.PropertyChanged += (s, a) => OnPropertyChanged(nameof(X2)); }); }
        }
        public DoubleUpDownControl Y1
        {
            get { return _y1; }
            set { SetProperty(ref _y1, value, () => { _y1.Property.PropertyChanged += (s, a) => OnPropertyChanged(nameof(Y1)); }); }
        }
        public DoubleUpDownControl Y2
        {
            get { return _y2; }
            set { SetProperty(ref _y2, value, () => { _y2.Property.PropertyChanged += (s, a) => OnPropertyChanged(nameof(Y2)); }); }
        }

        public IntegerUpDownControl Radius
        {
            get
            {
                return _radius;
            }
            set { SetProperty(ref _radius, value, () => { _radius.Property.PropertyChanged += (s, a) => OnPropertyChanged(nameof(Radius)); }); }
        }
        public StateSwitchControl ShapeType
        {
            get { return _shapeType; }
            set { SetProperty(ref _shapeType, value, () => { _shapeType.Property.PropertyChanged += (s, a) => OnPropertyChanged(nameof(ShapeType)); }); }
        }
        /// <summary>
        /// Not wired like the coordinates: edits inside this control raise no change of
        /// MaxAllowedSpeed on the zone, and the same holds for the SMS, delay, priority, event,
        /// frame border and overspeeding controls.
        /// </summary>
        public IntegerUpDownControl MaxAllowedSpeed
        {
            get { return _maxAllowedSpeed; }
            set { SetProperty(ref _maxAllowedSpeed, value); }
        }

        public ComboBoxControl SendSmsTo
        {
            get { return _sendSmsTo; }
            set { SetProperty(ref _sendSmsTo, value); }
        }

        public TextBoxControl SmsText
        {
            get { return _smsText; }
            set { SetProperty(ref _smsText, value); }
        }

        public PolygonShape PolygonShape
        {
            get { return _polygonShape; }
            // Unlike the coordinate setters, this listens on the PolygonShape object itself rather
            // than on a Property member, so any of its property changes surfaces as a PolygonShape
            // change.
            set { SetProperty(ref _polygonShape, value, () => _polygonShape.PropertyChanged += (s, a) => OnPropertyChanged(nameof(PolygonShape))); }
        }

        public IntegerUpDownControl Delay
        {
            get
            {
                return _delay;
            }
            set
            {
                SetProperty(ref _delay, value);
            }
        }

        public bool Zoom
        {
            get { return _zoom; }
            set { SetProperty(ref _zoom, value); }
        }

        /// <summary>
        /// Each control is checked for null, so a zone whose controls were only partly assigned can
        /// still be reset. The controls are reset in place rather than replaced, so the handlers
        /// hooked by the setters stay attached afterwards.
        /// </summary>
        public void Reset()
        {
            if (Priority != null)
                Priority.ResetToDefault();

            if (EventType != null)
                EventType.ResetToDefault();

            if (EventOnly != null)
                EventOnly.ResetToDefault();

            if (FrameBorder != null)
                FrameBorder.ResetToDefault();

            if (ShapeType != null)
                ShapeType.ResetToDefault();

            if (Radius != null)
                Radius.ResetToDefault();

            if (X1 != null)
                X1.ResetToDefault();

            if (Y1 != null)
                Y1.ResetToDefault();

            if (X2 != null)
                X2.ResetToDefault();

            if (Y2 != null)
                Y2.ResetToDefault();

            if (Overspeeding != null)
                Overspeeding.ResetToDefault();

            if (MaxAllowedSpeed != null)
                MaxAllowedSpeed.ResetToDefault();

            if (SendSmsTo != null)
                SendSmsTo.ResetToDefault();

            if (SmsText != null)
                SmsText.ResetToDefault();

            if (PolygonShape != null)
                PolygonShape.ResetToDefault();

            if (Delay != null)
                Delay.ResetToDefault();

            //Additional properties
            Zoom = false;
        }
    }
}
