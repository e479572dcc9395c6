/*
 * Turns status responses whose keys fall in the beacon id range into beacon models, choosing each
 * model's type from the first byte of that response's raw bytes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SerialPortWrapper;
using UI.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Configurator.DeviceInternalStatuses.Beacons
{
    public class BeaconMapper : IBeaconMapper
    {
        /// <summary>
        /// Range takes a start and a count, so the ids run from 0x400 to 0x463 (1024 to 1123).
        /// </summary>
        private readonly List<int> _beaconsIdList = Enumerable.Range(0x400, 0x64).ToList();

        public ICollection<BeaconModelBase> Map(IEnumerable<ResponseValue> responses)
        {
            var beacons = responses.Where(x => _beaconsIdList.Any(p => p == (uint) x.Key)).ToList();

            // No matches return an ObservableCollection, while matches return a plain List.
            if (beacons.Count == 0) return new ObservableCollection<BeaconModelBase>();

            var results = new List<BeaconModelBase>();

            foreach (var beaconStatus in beacons)
            {
                var beacon = CreateBeacon(((StatusData) beaconStatus.Value).ByteValue);

                results.Add(beacon);
            }
            return results;
        }

        private BeaconModelBase CreateBeacon(byte[] bytes)
        {
            var flags = (BeaconFlag) bytes[0];

            // Any flag byte with the IBeacon bit set gives an IBeacon, and every other value, zero
            // included, gives an EddyStoneBeacon.
            BeaconModelBase beacon = flags.HasFlag(BeaconFlag.IBeacon) ? (BeaconModelBase) new IBeacon() : new EddyStoneBeacon();
            beacon.Flags = flags;
            beacon.SetProperties(bytes);
            return beacon;
        }
    }
}
