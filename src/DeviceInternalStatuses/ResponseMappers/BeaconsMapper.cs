/*
 * Turns a set of device response values into a BeaconsModel. Responses whose key falls in the
 * single-beacon id list are parsed first, and if any exist only they are used and the view type
 * becomes single beacons. Otherwise responses in the universal-beacon list are parsed and the view
 * type becomes universal. The IBeaconParser decides per response whether it parses, and responses
 * it rejects are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using FMB.Configurator.DeviceInternalStatuses.Beacons;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using FMB.Configurator.DeviceInternalStatuses.TabControl.BeaconStatuses;
using SerialPortWrapper;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    public class BeaconsMapper : IBeaconsMapper
    {
        private readonly IBeaconParser _beaconParser;
        /// <summary>
        /// Ids 1024 to 1123, since Range takes a start and a count of 100.
        /// </summary>
        private readonly List<int> _singleBeaconsIdList = Enumerable.Range(1024, 100).ToList();
        /// <summary>
        /// Range's second argument is a count, so this list holds 1224 ids, 1124 through 2347, none
        /// shared with the single list.
        /// </summary>
        private readonly List<int> _universalBeaconsIdList = Enumerable.Range(1124, 1224).ToList();

        public BeaconsMapper(IBeaconParser beaconParser)
        {
            _beaconParser = beaconParser;
        }

        public BeaconsModel Map(ICollection<ResponseValue> responseValues)
        {
            var result = new BeaconsModel();

            var singleBeaconResponses = responseValues.Where(x => _singleBeaconsIdList.Any(p => p == (uint) x.Key)).ToList();

            // The mode is decided by the presence of a single-beacon id, even if every parse
            // fails, which leaves Beacons empty while the view type is still set.
            if (singleBeaconResponses.Count != 0)
            {
                foreach (var singleBeaconResponse in singleBeaconResponses)
                {
                    if (!_beaconParser.TryParseSingle(singleBeaconResponse, out BeaconModelBase parsed))
                        continue;
                    result.Beacons.Add(parsed);
                }

                result.BeaconViewType = BeaconViewType.SingleBeacons;
                return result;
            }

            var universalBeaconResponses = responseValues.Where(x => _universalBeaconsIdList.Any(p => p == (uint)x.Key)).ToList();

            if (universalBeaconResponses.Count != 0)
            {
                foreach (var universalBeaconResponse in universalBeaconResponses)
                {
                    if (!_beaconParser.TryParseUniversal(universalBeaconResponse, out BeaconModelBase parsed))
                        continue;
                    result.Beacons.Add(parsed);
                }

                result.BeaconViewType = BeaconViewType.UniversalBeacons;
                return result;
            }

            // When no id matches, the model comes back empty with its default view type.
            return result;
        }
    }
}
