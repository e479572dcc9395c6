/*
 * A view model that holds the sensor list, seeded with a "Select ID" placeholder (Id "-1") and an
 * entry with Id "0". It subscribes to each added sensor's PropertyChanged. Any add, remove or item
 * property change raises a change notification for AssignableSensors, so bindings to the list
 * refresh.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Teltonika.WPF.Base;

namespace FMB.Configurator.AssignableSensors.CustomControl
{
    public class AssignableSensorsCollection : ViewModel
    {
        ObservableCollection<AssignableSensor> _assignableSensors;

        public AssignableSensorsCollection()
        {
            // The two seed items are added before the CollectionChanged handler is attached, so
            // their property changes raise no notification.
            AssignableSensors = new ObservableCollection<AssignableSensor>
            {
                new AssignableSensor("Select ID", "-1", false, true),
                new AssignableSensor("0", "0", true, true)
            };

            AssignableSensors.CollectionChanged += AssignableSensors_CollectionChanged;
        }

        void AssignableSensors_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                // Only Add and Remove raise a notification. Replace, Move and Reset return without
                // one.
                case NotifyCollectionChangedAction.Add:
                    foreach (AssignableSensor assignableSensor in e.NewItems)
                    {
                        assignableSensor.PropertyChanged += AssignableSensor_PropertyChanged;
                    }

                    OnPropertyChanged(nameof(AssignableSensors));
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (AssignableSensor assignableSensor in e.OldItems)
                    {
                        // A removed item with Id "0" keeps its PropertyChanged handler.
                        if (!assignableSensor.Id.Equals("0"))
                        {
                            assignableSensor.PropertyChanged -= AssignableSensor_PropertyChanged;
                        }
                    }

                    OnPropertyChanged(nameof(AssignableSensors));
                    break;
                default:
                    return;
            }
        }

        void AssignableSensor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(nameof(AssignableSensors));
        }

        public ObservableCollection<AssignableSensor> AssignableSensors
        {
            get => _assignableSensors;
            set => SetProperty(ref _assignableSensors, value);
        }
    }
}
