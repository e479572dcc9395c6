/*
 * Holds GNSS status entries keyed by id, plus a command that sends a coordinates string to the map
 * through the messenger. The handler runs synchronously and returns a completed task. Any input it
 * cannot use is reported as an info notification instead.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Teltonika.WPF.Base;
using UI.Core.Communication.Events.Notification;
using UI.Core.EventMessenger;

namespace FMB.Configurator.DeviceInternalStatuses.TabControl.Gnss
{
    public class GnssViewModel : ViewModel
    {
        private Dictionary<uint, InternalStatus> _internalStatuses;
        public Dictionary<uint, InternalStatus> InternalStatuses
        {
            get => _internalStatuses;
            set => SetProperty(ref _internalStatuses, value);
        }

        public AsyncCommand<string> ShowCoordinatesOnMap { get; }

        public GnssViewModel()
        {
            ShowCoordinatesOnMap = new AsyncCommand<string>(OnShowCoordinatesOnMap);
        }

        private Task OnShowCoordinatesOnMap(string coordinates, System.Threading.CancellationToken cancellationToken)
        {
            if (string.IsNullOrEmpty(coordinates))
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Info("Object location not available"));

                return Task.FromResult(0);
            }

            // Expects "lat, lon": "54.68, 25.27" splits and trims to two parts, while a third part
            // or a missing one fails the length check.
            var coordinatesArray = coordinates.Split(new[] { "," }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToArray();

            if ((coordinatesArray.Length != 2) 
                || !double.TryParse(coordinatesArray[0], NumberStyles.Float, CultureInfo.InvariantCulture, out var latitude) 
                || !double.TryParse(coordinatesArray[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var longitude) 
                || (Math.Abs(latitude) < 0.0000001 && Math.Abs(longitude) < 0.0000001)) 
            {
                Messenger.Instance.Send(MessageNotificationEventArgs.Info("Object location not available"));

                return Task.FromResult(0);
            }

            // The original string is sent on, not the parsed numbers.
            Messenger.Instance.Send(MessageNotificationEventArgs.Coordinates(coordinates));

            return Task.FromResult(0);
        }
    }
}
