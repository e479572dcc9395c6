/*
 * Builds the list of digital outputs from one of two device encodings. When dynamic outputs are
 * supported and supplied, a two-byte status value is read as a presence mask and a state mask.
 * Otherwise the default value is read as a string made of a count digit followed by one flag per
 * output. Malformed input of either kind yields an empty list rather than an error.
 */
using System.Collections.Generic;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using UI.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    public class DoutsMapper : IDoutsMapper
    {
        public ICollection<Dout> Map(bool dynamicDoutsSupported, object dynamicDouts, object defaultDouts)
        {
            if (dynamicDoutsSupported && dynamicDouts != null)
            {
                return MapDynamicDouts(dynamicDouts);
            }

            if (defaultDouts == null)
            {
                return new List<Dout>();
            }

            return MapDefaultDouts(defaultDouts);
        }

        private ICollection<Dout> MapDynamicDouts(object dynamicDouts)
        {
            var result = new List<Dout>();

            // The cast throws InvalidCastException unless the object is a StatusData.
            var statusData = (StatusData)dynamicDouts;
            var byteValue = statusData.ByteValue;

            if (byteValue.Length != 2)
            {
                return result;
            }

            // Byte 1 marks which outputs exist and byte 0 holds their states: bytes {0x05, 0x07}
            // give Id 0 ON, Id 1 OFF, Id 2 ON.
            for (var i = 0; i < 8; i++)
            {
                if (!IsBitSet(byteValue[1], i))
                    continue;

                var dout = new Dout
                {
                    Id = i,
                    State = IsBitSet(byteValue[0], i) ? DoutState.ON : DoutState.OFF
                };

                result.Add(dout);
            }

            return result;
        }

        private ICollection<Dout> MapDefaultDouts(object defaultDouts)
        {
            var result = new List<Dout>();

            string strInput = defaultDouts.ToString();

            if (strInput.Length < 1)
            {
                return result;
            }

            if (!char.IsNumber(strInput[0]))
            {
                return result;
            }

            // The first char is the count: "3101" gives 3, then flags 1, 0, 1 make Id 0 ON, Id 1
            // OFF, Id 2 ON, and any char other than '1' counts as OFF.
            var count = strInput[0] - '0';

            if (strInput.Length - 1 < count)
            {
                return result;
            }

            for (var i = 1; i <= count; i++)
            {
                var dout = new Dout
                {
                    Id = i - 1,
                    State = strInput[i] == '1' ? DoutState.ON : DoutState.OFF
                };

                result.Add(dout);
            }

            return result;
        }

        private bool IsBitSet(byte b, int pos)
        {
            return (b & (1 << pos)) != 0;
        }
    }
}
