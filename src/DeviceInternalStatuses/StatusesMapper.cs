using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using FMB.Configurator.Converters.DeviceStatusConverters;
using FMB.Configurator.DeviceInternalStatuses.Sockets.Model;
using log4net;
using Teltonika.Functional;

namespace FMB.Configurator.DeviceInternalStatuses
{
    public class StatusesMapper
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private static readonly List<ValueConverterKeysPair> ValueConverters=new List<ValueConverterKeysPair>
        {
            new ValueConverterKeysPair(new RtcTimeConverter(),0x0303),
            new ValueConverterKeysPair(new TimeConverter(),0x0304, 0x0102),
            new ValueConverterKeysPair(new ModuleStatusConverter(),0x0101),
            new ValueConverterKeysPair(new FixStatusConverter(),0x0100),
            new ValueConverterKeysPair(new ModemStatusConverter(), 0x0200),
            new ValueConverterKeysPair(new SimStateConverter(), 0x0201),
            new ValueConverterKeysPair(new GprsStatusConverter(), 0x0204),
            new ValueConverterKeysPair(new SignalLevelConverter(), 0x0203),
            new ValueConverterKeysPair(new RtcTimeConverter(),0x0021E, 0x0021F),
            new ValueConverterKeysPair(new StorageConverter(),0x220, 0x221),
            new ValueConverterKeysPair(new LatitudeConverter(), 0x0109),
            new ValueConverterKeysPair(new LongitudeConverter(), 0x010A),
            new ValueConverterKeysPair(new LvCanSwVersionConverter(), 0x229),
            new ValueConverterKeysPair(new StatusesFormatterToMv(), 0x0305),
            new ValueConverterKeysPair(new StatusesFormatterToMv() , 0x0306),
        };

        private static readonly List<MultiValueConverterKeysPair> MultiValueConverters = new List<MultiValueConverterKeysPair>()
        { 
            new MultiValueConverterKeysPair(new StartTimeConverter(),0x0303,0x0304),
            new MultiValueConverterKeysPair(new SdStorageConverter(),0x309,0x30a,0x30b),
            new MultiValueConverterKeysPair(new BatteryChargeStatusConverter(),0x307,0x308),
            new MultiValueConverterKeysPair(new TotalGpsConverter(),0x0104),
            new MultiValueConverterKeysPair(new TotalTrafficConverter(),0x220,0x221),
            new MultiValueConverterKeysPair(new TotalUIntConverter(),0x223,0x222), 
        };

        private static readonly List<uint> DuplicateValues = new List<uint> {0x0220, 0x0221, 0x0222, 0x0223};

        private readonly IEnumerable<KeyValuePair<uint, InternalStatus>> _internalStatuses;
        private readonly IEnumerable<InternalStatus> _ioItemStatuses;
        private readonly IEnumerable<InternalStatus> _obdLvcanStatuses;
        private readonly ICollection<SocketsModelBase> _sockets;

        public StatusesMapper(
            IEnumerable<KeyValuePair<uint, InternalStatus>> internalStatuses,
            IEnumerable<InternalStatus> ioItemStatuses,
            IEnumerable<InternalStatus> obdLvcanStatuses,
            ICollection<SocketsModelBase> sockets)
        {
            _internalStatuses = internalStatuses;
            _ioItemStatuses = ioItemStatuses;
            _obdLvcanStatuses = obdLvcanStatuses;
            _sockets = sockets;
        }

        public Result<Statuses> GetStatuses()
        {
            try
            {
                var internalStatuses = ConvertStatusValues();

                var statuses = new Statuses
                {
                    DeviceInfo = new Dictionary<string, object>(),
                    GnssInfo = new List<Dictionary<string, Dictionary<string, object>>>(),
                    GsmInfo = new List<Dictionary<string, List<KeyValuePair<string, object>>>>(),
                    IoInfo = new Dictionary<string, object>(),
                    ExternalIoInfo = new Dictionary<string, object>()
                };

                Dictionary<string, object> gnssStatus = new Dictionary<string, object>();
                Dictionary<string, object> satellitesVisible = new Dictionary<string, object>();
                Dictionary<string, object> satellitesInUse = new Dictionary<string, object>();
                Dictionary<string, object> location = new Dictionary<string, object>();

                List<KeyValuePair<string, object>> gsmStatus = new List<KeyValuePair<string, object>>();
                List<KeyValuePair<string, object>> gprsTraffic = new List<KeyValuePair<string, object>>();
                List<KeyValuePair<string, object>> records = new List<KeyValuePair<string, object>>();
                List<KeyValuePair<string, object>> smsCount = new List<KeyValuePair<string, object>>();

                foreach (var status in internalStatuses)
                {
                    string name = status.TranslatedName;
                    switch (status.Group)
                    {
                        case InternalStatusGroup.DeviceInfo:
                            statuses.DeviceInfo.Add(name, status.Value);
                            break;

                        case InternalStatusGroup.GnssStatus:
                            gnssStatus.Add(name, status.Value);
                            break;
                        case InternalStatusGroup.SatellitesVisible:
                            satellitesVisible.Add(name, status.Value);
                            break;
                        case InternalStatusGroup.SatellitesInUse:
                            satellitesInUse.Add(name, status.Value);
                            break;

                        case InternalStatusGroup.Location:
                            location.Add(name, status.Value);
                            break;

                        case InternalStatusGroup.GsmStatus:
                            gsmStatus.Add(new KeyValuePair<string, object>(name, status.Value));
                            break;
                        case InternalStatusGroup.GprsTraffic:
                            gprsTraffic.Add(new KeyValuePair<string, object>(name, status.Value));
                            break;
                        case InternalStatusGroup.Records:
                            records.Add(new KeyValuePair<string, object>(name, status.Value));
                            break;
                        case InternalStatusGroup.SmsCount:
                            smsCount.Add(new KeyValuePair<string, object>(name, status.Value));
                            break;

                        case InternalStatusGroup.IoInfo:
                            statuses.IoInfo.Add(name, status.Value);
                            break;
                        case InternalStatusGroup.ObdLvcanInfo:
                            statuses.ExternalIoInfo.Add(name, status.Value);
                            break;
                        case InternalStatusGroup.Internal:
                        case InternalStatusGroup.Maintanence:
                            break;

                        default:
                            throw new ArgumentOutOfRangeException();
                    }
                }

                statuses.GnssInfo.Add(GenerateGroup("Gnss status", gnssStatus));
                statuses.GnssInfo.Add(GenerateGroup("Satellites visible", satellitesVisible));
                statuses.GnssInfo.Add(GenerateGroup("Satellites in use", satellitesInUse));
                statuses.GnssInfo.Add(GenerateGroup("Location", location));

                statuses.GsmInfo.Add(GenerateGroup("GSM status", gsmStatus));
                statuses.GsmInfo.Add(GenerateGroup("GPRS traffic", gprsTraffic));
                statuses.GsmInfo.Add(GenerateGroup("Records", records));
                statuses.GsmInfo.Add(GenerateGroup("SMS count", smsCount));

                List<KeyValuePair<string, object>> sockets = new List<KeyValuePair<string, object>>();
                foreach (SocketsModelBase socket in _sockets)
                {
                    if (socket.TypeVisibility == Visibility.Visible)
                        sockets.Add(new KeyValuePair<string, object>("Type", socket.Type));
                    sockets.Add(new KeyValuePair<string, object>(socket.SocketLabel, socket.Socket));
                }
                statuses.GsmInfo.Add(GenerateGroup("Sockets", sockets));

                foreach (InternalStatus internalStatus in _ioItemStatuses)
                {
                    statuses.IoInfo.Add(internalStatus.Name, internalStatus.Value.ToString());
                }

                foreach (InternalStatus internalStatus in _obdLvcanStatuses)
                {
                    statuses.ExternalIoInfo.Add(internalStatus.Name, internalStatus.Value.ToString());
                }

                return Result.Ok(statuses);
            }
            catch (Exception exception)
            {
                Log.ErrorFormat("Failed to map statuses. Error: {0}", exception);
                return Result.Fail<Statuses>(exception.ToString());
            }
        }

        private static Dictionary<string, Dictionary<string, object>> GenerateGroup(string name, Dictionary<string, object> items)
        {
            return new Dictionary<string, Dictionary<string, object>> { { name, items } };
        }

        private static Dictionary<string, List<KeyValuePair<string, object>>> GenerateGroup(string name, List<KeyValuePair<string, object>> items)
        {
            return new Dictionary<string, List<KeyValuePair<string, object>>> { { name, items } };
        }

        private IEnumerable<InternalStatus> ConvertStatusValues()
        {
            var valueConverterKeys = ValueConverters.SelectMany(x => x.Keys).ToArray();
            var multiValueConverterKeys = MultiValueConverters.SelectMany(x => x.Keys).ToArray();

            foreach (var internalStatusPair in _internalStatuses)
            {
                if (valueConverterKeys.Contains(internalStatusPair.Key))
                {
                    var internalStatus = ValueConverters.First(x => x.Keys.Contains(internalStatusPair.Key)).Converter
                        .Convert(internalStatusPair.Value, null, null, null) as InternalStatus;

                    if (internalStatus != null)
                    {
                        internalStatus.Name = internalStatusPair.Value.Name;
                        internalStatus.Group = internalStatusPair.Value.Group;
                        yield return internalStatus;
                    }
                }
                else if (DuplicateValues.Contains(internalStatusPair.Key))
                {
                    yield return internalStatusPair.Value;
                }
                else if (!multiValueConverterKeys.Contains(internalStatusPair.Key))
                {
                    yield return internalStatusPair.Value;
                }
            }

            foreach (var multiValueConverter in MultiValueConverters)
            {
                object[] convertedValue = new object[multiValueConverter.Keys.Length];

                for (int i = 0; i < multiValueConverter.Keys.Length; i++)
                {
                    var value = _internalStatuses.FirstOrDefault(x => x.Key == multiValueConverter.Keys[i]);
                    convertedValue[i] = value.Value;
                }

                InternalStatus internalStatus = multiValueConverter.Converter.Convert(convertedValue, null, null, null) as InternalStatus;

                if (internalStatus != null)
                {
                    internalStatus.Group = ((InternalStatus)convertedValue[0]).Group;
                    yield return internalStatus;
                }
            }
        }

    }

    public class ValueConverterKeysPair
    {
        public uint[] Keys { get; set; }
        public IValueConverter Converter { get; set; }

        public ValueConverterKeysPair(IValueConverter converter, params uint[] keys)
        {
            Keys = keys;
            Converter = converter;
        }
    }

    public class MultiValueConverterKeysPair
    {
        public uint[] Keys { get; set; }
        public IMultiValueConverter Converter { get; set; }

        public MultiValueConverterKeysPair(IMultiValueConverter converter, params uint[] keys)
        {
            Keys = keys;
            Converter = converter;
        }
    }
}
