/*
 * Feeds status replies, built as lists of ResponseValue, through the beacon and output mappers and
 * checks what they make of the bytes. BeaconsMapper picks single or universal beacons and their
 * view type. BeaconMapper parses the single ones. DoutsMapper and DoutMapper read outputs either
 * from a state byte and a mask byte or from a digit string, chosen by a flag or a feature.
 */
using System.Collections.Generic;
using System.Linq;
using FMB.Configurator.DeviceInternalStatuses.Beacons;
using FMB.Configurator.DeviceInternalStatuses.Douts;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using SerialPortWrapper;
using UI.Core.Communication.Responses.AdvancedResponses;
using UI.Core.Conventions;
using Xunit;

namespace FMB.Configurator.Tests
{
    /// <summary>
    /// The beacon and output mappers of the status reply; the rest of the mapping goes through
    /// InternalStatus, which cannot load here.
    /// </summary>
    public class StatusesMapperTests
    {
        /// <summary>
        /// Wraps the bytes as the status with this id.
        /// </summary>
        private static ResponseValue Status(uint id, params byte[] bytes)
        {
            return new ResponseValue((int)id, new StatusData { ByteValue = bytes });
        }

        private static byte[] Bytes(params object[] parts)
        {
            // Flattens arrays and single values into one byte array. Convert.ToByte throws
            // OverflowException for a number outside 0–255.
            return parts.SelectMany(x => x is byte[] array ? array : new[] { System.Convert.ToByte(x) }).ToArray();
        }

        private static byte[] Repeat(byte value, int count)
        {
            return Enumerable.Repeat(value, count).ToArray();
        }

        // iBeacon with RSSI, voltage and temperature: 20-byte id, RSSI -60, 3000 mV, -20.0 °C.
        private static readonly byte[] FullIBeacon = Bytes(0x27, Repeat(0xAB, 20), 0xC4, 0x0B, 0xB8, 0xFF, 0x38);

        [Fact]
        public void SingleBeaconsWinOverUniversalOnesAndRejectedValuesAreSkipped()
        {
            // Entry 1124 and the two-byte entry 1123 yield nothing, so the single beacon from 1024
            // decides the view type.
            var mapped = new BeaconsMapper(new BeaconParser()).Map(new List<ResponseValue>
            {
                Status(1124, Bytes(1, (byte)'A', 0xC4, 1, 0x01, 0)),
                Status(1024, FullIBeacon),
                Status(1123, 0x27, 0x01),
            });

            Assert.Equal(BeaconViewType.SingleBeacons, mapped.BeaconViewType);
            var beacon = Assert.Single(mapped.Beacons);
            Assert.Equal(BeaconType.IBeacon, beacon.BeaconType);
            Assert.Equal(string.Concat(Enumerable.Repeat("AB", 20)), beacon.Id);
            // 0xC4 read as a signed byte is -60, 0x0B 0xB8 big-endian is 3000, and 0xFF 0x38 is
            // -200 in tenths of a degree.
            Assert.Equal(-60, beacon.Rssi);
            Assert.Equal(3000, beacon.BatteryVoltage);
            Assert.Equal(-200, beacon.Temperature);
        }

        [Fact]
        public void UniversalBeaconsAreParsedWithinTheirIdRange()
        {
            var mapper = new BeaconsMapper(new BeaconParser());

            var mapped = mapper.Map(new List<ResponseValue>
            {
                Status(2347, Bytes(3, (byte)'T', (byte)'a', (byte)'g', 0xB0, 2, 0x12, 0xEF, 1, 0x7F)),
                Status(2348, Bytes(1, (byte)'X', 0xB0, 1, 0x01, 0)),
            });

            Assert.Equal(BeaconViewType.UniversalBeacons, mapped.BeaconViewType);
            // Only one beacon comes from the two entries, so the entry at 2348 adds nothing.
            var beacon = Assert.Single(mapped.Beacons);
            Assert.Equal(BeaconType.Universal, beacon.BeaconType);
            Assert.Equal("Tag", beacon.Name);
            Assert.Equal(-80, beacon.Rssi);
            Assert.Equal("12EF", beacon.Id);
            Assert.Equal("7F", beacon.AdditionalData);

            // A lone status that is not a beacon gives view type None and an empty list.
            var none = mapper.Map(new List<ResponseValue> { Status(0x300, 1) });
            Assert.Equal(BeaconViewType.None, none.BeaconViewType);
            Assert.Empty(none.Beacons);
        }

        [Fact]
        public void BeaconMapperFillsEachSingleBeaconFromItsBytes()
        {
            var beacons = new BeaconMapper().Map(new List<ResponseValue>
            {
                Status(1024, FullIBeacon),
                Status(1050, Bytes(0x01, Repeat(0x0C, 16), 0xB0)),
                Status(1124, FullIBeacon),
            }).ToList();

            Assert.Equal(2, beacons.Count);
            Assert.Equal(BeaconType.IBeacon, beacons[0].BeaconType);
            Assert.Equal(3000, beacons[0].BatteryVoltage);
            Assert.Equal(-200, beacons[0].Temperature);
            Assert.Equal(BeaconType.EddyStone, beacons[1].BeaconType);
            Assert.Equal(string.Concat(Enumerable.Repeat("0C", 16)), beacons[1].Id);
            Assert.Equal(-80, beacons[1].Rssi);
            Assert.False(beacons[1].BatteryVoltageAvailable);
            Assert.Empty(new BeaconMapper().Map(new List<ResponseValue>()));
        }

        private static StatusData DynamicDouts(params byte[] bytes)
        {
            return new StatusData { ByteValue = bytes };
        }

        [Fact]
        public void OutputsComeFromTheStateAndMaskBytesOrTheDigitString()
        {
            var mapper = new DoutsMapper();

            // Flag set: state 0x05 is binary 101 under mask 0x07, giving output 0 ON, 1 OFF and 2
            // ON, with the string ignored.
            var dynamic = mapper.Map(true, DynamicDouts(0x05, 0x07), "10").ToList();
            Assert.Equal(new[] { 0, 1, 2 }, dynamic.Select(x => x.Id));
            Assert.Equal(new[] { DoutState.ON, DoutState.OFF, DoutState.ON }, dynamic.Select(x => x.State));

            // Flag clear: the first digit 3 is the count and "101" gives the same three states.
            var byString = mapper.Map(false, DynamicDouts(0x05, 0x07), "3101").ToList();
            Assert.Equal(new[] { DoutState.ON, DoutState.OFF, DoutState.ON }, byString.Select(x => x.State));
            IDoutsMapper byInterface = mapper;
            // Named arguments in another order through the interface must reach the same
            // parameters.
            Assert.Equal(new[] { DoutState.ON, DoutState.OFF, DoutState.ON }, byInterface.Map(true, defaultDouts: "10", dynamicDouts: DynamicDouts(0x05, 0x07)).Select(x => x.State));
        }

        [Fact]
        public void OutputsFallBackToNoneOnMissingOrMalformedData()
        {
            var mapper = new DoutsMapper();

            // With the flag set but no dynamic data, "11" is read instead and gives one output.
            Assert.Single(mapper.Map(true, null, "11"));
            Assert.Empty(mapper.Map(true, null, null));
            // A single dynamic byte gives no outputs and does not fall back to the string.
            Assert.Empty(mapper.Map(true, DynamicDouts(0x01), "11"));
            // "310" announces three digits but has two, "x1" has no leading count, and "" is
            // empty, so each gives none.
            Assert.Empty(mapper.Map(false, null, "310"));
            Assert.Empty(mapper.Map(false, null, "x1"));
            Assert.Empty(mapper.Map(false, null, ""));
        }

        [Fact]
        public void DoutMapperReadsTheDynamicOutputsOnlyWithTheFeatureFlag()
        {
            var mapper = new DoutMapper();

            // With the documentation feature, state 0x02 under mask 0x03 gives output 0 OFF and 1
            // ON.
            var dynamic = mapper.Map(StatusProtocolFeatures.Documentation_V_02_30_01 | StatusProtocolFeatures.BleModule, DynamicDouts(0x02, 0x03), "1").ToList();
            Assert.Equal(new[] { DoutState.OFF, DoutState.ON }, dynamic.Select(x => x.State));

            // Without that feature the string is used: count 2, then "10" gives ON and OFF.
            var byString = mapper.Map(StatusProtocolFeatures.BleModule, DynamicDouts(0x02, 0x03), "210").ToList();
            Assert.Equal(new[] { DoutState.ON, DoutState.OFF }, byString.Select(x => x.State));
            IDoutMapper byInterface = mapper;
            Assert.Equal(new[] { DoutState.OFF, DoutState.ON }, byInterface.Map(StatusProtocolFeatures.Documentation_V_02_30_01, defaultDouts: "1", dynamicDouts: DynamicDouts(0x02, 0x03)).Select(x => x.State));
            // No feature and no data give no outputs.
            Assert.Empty(mapper.Map(StatusProtocolFeatures.None, null, null));
        }
    }
}
