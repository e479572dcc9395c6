/*
 * Fills a fixed table of known device status codes with the values found in a status response.
 * Each Map call builds a fresh dictionary from Clone() of every template entry. It then walks the
 * response and, for each code present in the table, stores the converted value and sets the entry
 * Visible. Response codes missing from the table are ignored, and code 0x309 is skipped when
 * hardwareInfoContainsH3 is true. The result holds every template key whether or not the response
 * mentioned it, so callers can index known codes such as 0x317 and 0x30F directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FMB.Configurator.DeviceInternalStatuses.ResponseMappers.Interfaces;
using SerialPortWrapper;
using Teltonika.Wpf.Localization;
using UI.Core.Communication.Responses.AdvancedResponses;

namespace FMB.Configurator.DeviceInternalStatuses.ResponseMappers
{
    /// <summary>
    /// Implements IInternalStatusesMapper; it holds no instance state, so one instance can serve
    /// any number of Map calls.
    /// </summary>
    public class InternalStatusesMapper : IInternalStatusesMapper
    {
        /// <summary>
        /// Template table keyed by status code. Keys must be unique, because a duplicate in a
        /// collection initializer makes Dictionary.Add throw while the type initializes. Names are
        /// not unique: "status.gps", "status.galileo", "status.glonass", "status.beidou" and
        /// "status.irnss" each appear twice, once under SatellitesVisible (for example 0x104) and
        /// once under SatellitesInUse (for example 0x113). Only the code tells them apart. Only
        /// 0x30D and 0x310 are built with an explicit typed starting value, a ushort 0 and a ulong
        /// 0, and both sit in the Internal group.
        /// </summary>
        private static readonly Dictionary<uint, InternalStatus> InternalStatuses =
            new Dictionary<uint, InternalStatus>
            {
                {0x300U, new InternalStatus("status.device_name", InternalStatusGroup.DeviceInfo)},
                {0x301U, new InternalStatus("status.device_imei", InternalStatusGroup.DeviceInfo)},
                {0x302U, new InternalStatus("status.firmware_version", InternalStatusGroup.DeviceInfo)},
                {0x303U, new InternalStatus("status.rtc_time", InternalStatusGroup.DeviceInfo)},
                {0x304U, new InternalStatus("status.device_uptime", InternalStatusGroup.DeviceInfo)},
                {0x305U, new InternalStatus("status.power_voltage", InternalStatusGroup.DeviceInfo)},
                {0x306U, new InternalStatus("status.battery_voltage", InternalStatusGroup.DeviceInfo)},
                {0x307U, new InternalStatus("status.battery_charge_level", InternalStatusGroup.DeviceInfo)},
                {0x308U, new InternalStatus("status.battery_charge_status", InternalStatusGroup.DeviceInfo)},
                {0x309U, new InternalStatus("status.sd_card_state", InternalStatusGroup.DeviceInfo)},
                {0x30AU, new InternalStatus("status.free_space", InternalStatusGroup.DeviceInfo)},
                {0x30BU, new InternalStatus("status.total_space", InternalStatusGroup.DeviceInfo)},
                {0x100U, new InternalStatus("status.fix_status", InternalStatusGroup.GnssStatus)},
                {0x101U, new InternalStatus("status.module_status", InternalStatusGroup.GnssStatus)},
                {0x102U, new InternalStatus("status.fix_time", InternalStatusGroup.GnssStatus)},
                {0x103U, new InternalStatus("status.gga_satelites", InternalStatusGroup.SatellitesVisible)},
                {0x104U, new InternalStatus("status.gps", InternalStatusGroup.SatellitesVisible)},
                {0x113U, new InternalStatus("status.gps", InternalStatusGroup.SatellitesInUse)},
                {0x105U, new InternalStatus("status.galileo", InternalStatusGroup.SatellitesVisible)},
                {0x114U, new InternalStatus("status.galileo", InternalStatusGroup.SatellitesInUse)},
                {0x106U, new InternalStatus("status.glonass", InternalStatusGroup.SatellitesVisible)},
                {0x115U, new InternalStatus("status.glonass", InternalStatusGroup.SatellitesInUse)},
                {0x107U, new InternalStatus("status.beidou", InternalStatusGroup.SatellitesVisible)},
                {0x116U, new InternalStatus("status.beidou", InternalStatusGroup.SatellitesInUse)},
                {0x117U, new InternalStatus("status.irnss", InternalStatusGroup.SatellitesVisible)},
                {0x118U, new InternalStatus("status.irnss", InternalStatusGroup.SatellitesInUse)},
                {0x108U, new InternalStatus("status.total_satellites", InternalStatusGroup.SatellitesVisible)},
                {0x109U, new InternalStatus("status.latitude", InternalStatusGroup.Location)},
                {0x10AU, new InternalStatus("status.longitude", InternalStatusGroup.Location)},
                {0x10BU, new InternalStatus("status.altitude", InternalStatusGroup.Location)},
                {0x10CU, new InternalStatus("status.speed", InternalStatusGroup.Location)},
                {0x10DU, new InternalStatus("status.angle", InternalStatusGroup.Location)},
                {0x10EU, new InternalStatus("status.hdop", InternalStatusGroup.Location)},
                {0x10FU, new InternalStatus("status.pdop", InternalStatusGroup.Location)},
                {0x110U, new InternalStatus("status.gnss_packets", InternalStatusGroup.GnssStatus)},
                {0x111U, new InternalStatus("status.satellites_in_use", InternalStatusGroup.SatellitesInUse)},
                {0x200U, new InternalStatus("status.modem_status", InternalStatusGroup.GsmStatus)},
                {0x201U, new InternalStatus("status.sim_state", InternalStatusGroup.GsmStatus)},
                {0x202U, new InternalStatus("status.actual_operator_code", InternalStatusGroup.GsmStatus)},
                {0x203U, new InternalStatus("status.signal_level", InternalStatusGroup.GsmStatus)},
                {0x204U, new InternalStatus("status.gprs_status", InternalStatusGroup.GsmStatus)},
                {0x21DU, new InternalStatus("status.sent_records_count", InternalStatusGroup.Records)},
                {0x21EU, new InternalStatus("status.last_record_send", InternalStatusGroup.Records)},
                {0x21FU, new InternalStatus("status.last_server_response_time", InternalStatusGroup.Records)},
                {0x220U, new InternalStatus("status.sent_data", InternalStatusGroup.GprsTraffic)},
                {0x221U, new InternalStatus("status.received_data", InternalStatusGroup.GprsTraffic)},
                {0x222U, new InternalStatus("status.sent_sms", InternalStatusGroup.SmsCount)},
                {0x223U, new InternalStatus("status.received_sms", InternalStatusGroup.SmsCount)},
                {0x226U, new InternalStatus("status.ond_vin", InternalStatusGroup.ObdLvcanInfo)},
                {0x227U, new InternalStatus("status.obd_protocol", InternalStatusGroup.ObdLvcanInfo)},
                {0x311U, new InternalStatus("status.obd_ic_version", InternalStatusGroup.ObdLvcanInfo)},
                {0x228U, new InternalStatus("status.program_number", InternalStatusGroup.ObdLvcanInfo)},
                {0x229U, new InternalStatus("status.sw_version", InternalStatusGroup.ObdLvcanInfo)},
                {0x30CU, new InternalStatus("status.fw_spec_id", InternalStatusGroup.DeviceInfo)},
                {0x30DU, new InternalStatus("status.status_protocol_version", (ushort) 0, InternalStatusGroup.Internal)},
                {0x30EU, new InternalStatus("status.rs232_485", InternalStatusGroup.Maintanence)},
                {0x313U, new InternalStatus("status.lvcan_adapter_name", InternalStatusGroup.ObdLvcanInfo)},
                {0x314U, new InternalStatus("status.lvcan_adapter_id", InternalStatusGroup.ObdLvcanInfo)},
                {0x315U, new InternalStatus("status.obd_presence", InternalStatusGroup.ObdLvcanInfo)},
                {0x316U, new InternalStatus("status.lvcan_presence", InternalStatusGroup.ObdLvcanInfo)},
                {0x30FU, new InternalStatus("status.dout", InternalStatusGroup.Maintanence)},
                {0x317U, new InternalStatus("status.dynamic_dout", InternalStatusGroup.Maintanence)},
                {0x310U, new InternalStatus("status.status_features", 0UL, InternalStatusGroup.Internal)}
            };

        /// <summary>
        /// Returns a new dictionary on every call. Entries the response did not touch keep whatever
        /// Value and Visibility Clone() gave them.
        /// </summary>
        public Dictionary<uint, InternalStatus> Map(IEnumerable<ResponseValue> response, bool hardwareInfoContainsH3)
        {
            // The loop below writes only into the entries of this new dictionary. The static
            // InternalStatuses table is used only as the source for these clones.
            var internalStatuses = InternalStatuses.ToDictionary(pair => pair.Key, pair => pair.Value.Clone());
            foreach (var responseValue in response)
            {
                // Response keys are narrowed to uint to match the table's key type.
                var key = (uint) responseValue.Key;
                // && binds tighter than ||, so the condition reads "unknown code, or (code 0x309
                // and hardwareInfoContainsH3)". An unknown code is skipped whatever the flag says,
                // and 0x309 is skipped only when the flag is true.
                if (!internalStatuses.ContainsKey(key) || key.Equals(0x309) && hardwareInfoContainsH3)
                    continue;

                var internalStatus = internalStatuses[key];
                // Every response value for a known code must be a StatusData, since the cast
                // throws InvalidCastException otherwise. If the same code appears twice in the
                // response, the later value overwrites the earlier one.
                internalStatus.Value = ((StatusData) responseValue.Value).ConvertedValue;
                // Only codes actually present in the response are made Visible here. That is how
                // entries the device reported are told apart from untouched template entries.
                internalStatus.Visibility = System.Windows.Visibility.Visible;
            }

            return internalStatuses;
        }
    }
}
