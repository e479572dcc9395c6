/*
 * Describes the shape of the status data that Json.NET reads or writes, with each property mapped
 * to a display-style key such as "I/O Info". GNSS entries are lists of nested dictionaries, and
 * GSM entries keep their pairs in lists instead.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class Statuses
    {
        #region Properties
        [JsonProperty(PropertyName = "Device info")]
        public Dictionary<string, object> DeviceInfo { get; set; }

        [JsonProperty(PropertyName = "GNSS Info")]
        public List<Dictionary<string, Dictionary<string, object>>> GnssInfo { get; set; }

        [JsonProperty(PropertyName = "GSM Info")]
        public List<Dictionary<string, List<KeyValuePair<string, object>>>> GsmInfo { get; set; }

        [JsonProperty(PropertyName = "I/O Info")]
        public Dictionary<string, object> IoInfo { get; set; }

        [JsonProperty(PropertyName = "External I/O Info")]
        public Dictionary<string, object> ExternalIoInfo { get; set; }
        #endregion

    }
}
