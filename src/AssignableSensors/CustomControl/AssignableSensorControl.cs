/*
 * A templated WPF control that wraps a ComboBox. Its item list comes from the Ids collection, and
 * its Value property is two-way bound to the ComboBox text. When Value changes, the matching
 * sensor is selected and marked hidden and unselectable, and the previously chosen sensor is made
 * visible and selectable again. Nothing is synced until OnApplyTemplate has supplied the ComboBox,
 * because UpdateValue returns early while ComboBoxElement is null.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using UI.Core.Helpers.Extensions;

namespace FMB.Configurator.AssignableSensors.CustomControl
{
    [TemplatePart(Name = "ComboBox", Type = typeof(ComboBox))]
    public class AssignableSensorControl : System.Windows.Controls.Control
    {
        /// <summary>
        /// When a new collection is assigned, OnIdsChanged moves the control onto it through
        /// UpdateItemsSource.
        /// </summary>
        public static readonly DependencyProperty IdsProperty =
            DependencyProperty.Register("Ids", typeof(ObservableCollection<AssignableSensor>), typeof(AssignableSensorControl),
                new FrameworkPropertyMetadata(OnIdsChanged));

        /// <summary>
        /// Defaults to an empty string, so OnValueChanged always receives a non-null OldValue on
        /// the first change.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(string), typeof(AssignableSensorControl),
                new FrameworkPropertyMetadata("", OnValueChanged));

        /// <summary>
        /// Starts as an empty list so the ComboBox has an ItemsSource even before Ids is set.
        /// </summary>
        ObservableCollection<AssignableSensor> _localIds;
        ComboBox _comboBoxElement;

        public AssignableSensorControl()
        {
            _localIds = new ObservableCollection<AssignableSensor>();
            DefaultStyleKey = typeof(AssignableSensorControl);
        }

        public override void OnApplyTemplate()
        {
            ComboBoxElement = GetTemplateChild("ComboBox") as ComboBox;
        }

        public ComboBox ComboBoxElement
        {
            get => _comboBoxElement;
            set
            {
                // Detaches the handler and binding from the old ComboBox, so a re-applied template
                // does not leave two ComboBoxes writing to Value.
                if (_comboBoxElement != null)
                {
                    _comboBoxElement.KeyUp -= OnKeyUp;
                    BindingOperations.ClearAllBindings(_comboBoxElement);
                }

                _comboBoxElement = value;

                if (_comboBoxElement != null)
                {
                    _comboBoxElement.KeyUp += OnKeyUp;
                    _comboBoxElement.ItemsSource = _localIds;

                    // TwoWay with the PropertyChanged trigger pushes every edit of the ComboBox
                    // text straight into Value, which runs OnValueChanged as the user types.
                    Binding comboBoxBinding =
                        new Binding(nameof(Value))
                        {
                            Source = this,
                            Mode = BindingMode.TwoWay,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            NotifyOnSourceUpdated = true,
                            NotifyOnTargetUpdated = true,
                            NotifyOnValidationError = true
                        };

                    _comboBoxElement.SetBinding(ComboBox.TextProperty, comboBoxBinding);
                }
            }
        }

        void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Clearing the text, or typing "0", snaps the selection to the "0" entry. The list
            // needs at least two items for this. In the starting list of
            // AssignableSensorsCollection, index 1 holds the entry with Id "0".
            if (string.IsNullOrEmpty(ComboBoxElement.Text) || ComboBoxElement.Text.Equals("0"))
            {
                ComboBoxElement.SelectedItem = _localIds[1];
                ComboBoxElement.Text = "0";
                e.Handled = true;
            }
        }

        static void OnIdsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AssignableSensorControl sensorControl) || !(e.NewValue is ObservableCollection<AssignableSensor> newSensorsCollection))
                return;

            sensorControl.UpdateItemsSource(newSensorsCollection);
        }

        public ObservableCollection<AssignableSensor> Ids
        {
            get => (ObservableCollection<AssignableSensor>)GetValue(IdsProperty);
            set => SetValue(IdsProperty, value);
        }

        public string Value
        {
            get => (string)GetValue(ValueProperty);
            set => SetValue(ValueProperty, value);
        }

        static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is AssignableSensorControl sensorControl))
                return;

            // Ids are passed as strings. For example, a change from "3" to "5" selects sensor 5
            // and makes sensor 3 selectable again.
            sensorControl.UpdateValue(e.NewValue.ToString(), e.OldValue.ToString());
        }

        void UpdateItemsSource(ObservableCollection<AssignableSensor> newCollection)
        {
            _localIds = newCollection;

            _localIds.CollectionChanged -= LocalIds_CollectionChanged;
            _localIds.CollectionChanged += LocalIds_CollectionChanged;
        }

        void LocalIds_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only additions are handled. If a sensor arrives whose Id matches text already typed,
            // it becomes the selection.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (object item in e.NewItems)
                {
                    if (!(item is AssignableSensor newSensor))
                        continue;

                    string previousId = ComboBoxElement.Text;

                    if (newSensor.Id.Equals(previousId))
                    {
                        ComboBoxElement.SelectedValue = newSensor.Id;
                        // The update is forced because previousId equals the new sensor's Id,
                        // which the check in UpdateSensorsCollection would otherwise skip.
                        UpdateSensorsCollection(previousId, newSensor, true);
                    }
                    else
                    {
                        // Puts back the text that was read before this item was handled.
                        ComboBoxElement.Text = previousId.ToString(CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        void UpdateValue(string newValue, string oldValue)
        {
            if (ComboBoxElement == null)
                return;

            // "-1" is excluded even when found. With the collection's "Select ID" placeholder,
            // choosing it clears the selection and frees the previous sensor instead of hiding the
            // placeholder.
            AssignableSensor foundSelectedSensor = _localIds.FirstOrDefault(x => x.Id.Equals(newValue));

            if (foundSelectedSensor != null 
                && !newValue.Equals("-1"))
            {
                ComboBoxElement.SelectedValue = foundSelectedSensor.Id;

                UpdateSensorsCollection(oldValue, foundSelectedSensor);
            }
            else
            {
                // An Id that is not in the list is kept as free text in the ComboBox.
                ComboBoxElement.SelectedValue = "";
                ComboBoxElement.Text = newValue;

                ShowUnselectedSensor(oldValue);
            }
        }

        void UpdateSensorsCollection(string previousSensorId, AssignableSensor selectedSensor, bool forceCollectionUpdate = false)
        {
            // Reselecting the same Id would show and then hide the same sensor, so it is skipped
            // unless forced.
            if (!forceCollectionUpdate &&
               selectedSensor.Id.Equals(previousSensorId))
                return;

            ShowUnselectedSensor(previousSensorId);
            HideSelectedSensor(selectedSensor);
        }

        void ShowUnselectedSensor(string previousSensorId)
        {
            // The "0" entry is never hidden here or in HideSelectedSensor, so it stays available.
            if (previousSensorId.Equals("0"))
                return;

            _localIds.SingleOrDefault(x => x.Id.Equals(previousSensorId))?.IfNotNull(x =>
            {
                x.IsSelectable = true;
                x.IsVisible = true;
            });
        }

        void HideSelectedSensor(AssignableSensor selectedSensor)
        {
            if (selectedSensor.Id.Equals("0"))
                return;

            selectedSensor.IsSelectable = false;
            selectedSensor.IsVisible = false;

            // WPF raises no change callback when the value is unchanged. On the UpdateValue path
            // Value already equals this Id, so this does not loop.
            Value = selectedSensor.Id;
        }
    }
}
