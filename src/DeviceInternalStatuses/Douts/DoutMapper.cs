/*
 * Builds digital output states from either a two-byte bitmask or a count-prefixed string. Map uses
 * the bitmask when the protocol feature flag is set and bitmask data is present. Otherwise it uses
 * the string, and with neither it returns an empty list.
 */
using System.Collections.Generic;
using UI.Core.Conventions;
using UI.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Configurator.DeviceInternalStatuses.Douts
{
    public class DoutMapper : IDoutMapper
    {
        public ICollection<Dout> Map(StatusProtocolFeatures statusProtocolFeatures, object dynamicDouts, object defaultDouts)
        {
            if (statusProtocolFeatures.HasFlag(StatusProtocolFeatures.Documentation_V_02_30_01) && dynamicDouts != null) return MapDynamicDouts(dynamicDouts);
            if (defaultDouts == null) return new List<Dout>();
            return MapDefaultDouts(defaultDouts);
        }

        private ICollection<Dout> MapDynamicDouts(object dynamicDouts)
        {
            var results = new List<Dout>();
            var dynamicDoutsBytes = ((StatusData) dynamicDouts).ByteValue;

            // Byte 1 is a mask of which outputs exist and byte 0 holds their states, so any other
            // length yields no outputs.
            if (dynamicDoutsBytes.Length != 2) return results;

            for (var doutId = 0; doutId < 8; doutId++)
            {
                // For example, bytes {0x01, 0x05} give outputs 0 and 2, with output 0 ON and
                // output 2 OFF.
                if (IsBitSet(dynamicDoutsBytes[1], doutId))
                {
                    var dout = new Dout
                    {
                        Id = doutId,
                        State = IsBitSet(dynamicDoutsBytes[0], doutId) ? DoutState.ON : DoutState.OFF
                    };

                    results.Add(dout);
                }
            }

            return results;
        }

        private ICollection<Dout> MapDefaultDouts(object defaultDouts)
        {
            var results = new List<Dout>();
            var defaultDoutString = defaultDouts.ToString();

            if (defaultDoutString.Length < 1) return results;
            if (!char.IsNumber(defaultDoutString[0])) return results;

            // Only the first character is the count, so at most 9 outputs are read; for example,
            // "3101" gives output 0 ON, output 1 OFF and output 2 ON.
            var numberOfDouts = defaultDoutString[0] - '0';

            // A string holding fewer state characters than its count yields nothing rather than a
            // partial list.
            if (defaultDoutString.Length - 1 < numberOfDouts) return results;

            for (var index = 1; index <= numberOfDouts; index++)
            {
                var dout = new Dout
                {
                    Id = index - 1,
                    State = defaultDoutString[index] == '1' ? DoutState.ON : DoutState.OFF
                };

                results.Add(dout);
            }

            return results;
        }

        private bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }
    }
}
