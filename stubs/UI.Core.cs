// Stand-in for the UI.Core root namespace: the keyed resource registry that the program's start
// fills, and the device stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SerialPortWrapper;
using Teltonika.Functional;
using UI.Core.Helpers.Enums;

namespace UI.Core
{
    /// <summary>
    /// A keyed registry of shared objects.
    /// </summary>
    public static class ResourceLocator
    {
        private static readonly Dictionary<string, object> Resources = new Dictionary<string, object>();

        public static void Register(string key, object resource)
        {
            lock (Resources)
            {
                Resources[key] = resource;
            }
        }

        /// <summary>
        /// A missing key throws, or gives the default when throwIfMissing is false.
        /// </summary>
        public static T Find<T>(string key, bool throwIfMissing = true)
        {
            lock (Resources)
            {
                if (Resources.TryGetValue(key, out var resource))
                {
                    return (T)resource;
                }
            }

            if (throwIfMissing)
            {
                throw new KeyNotFoundException($"No resource is registered as {key}.");
            }

            return default(T);
        }
    }

    /// <summary>
    /// The device-facing calls of the configurator.
    /// </summary>
    public interface ICommunication
    {
        /// <summary>
        /// The ids of the iButtons logged in on the device.
        /// </summary>
        Task<Result<ulong[]>> GetLoginIds(CancellationToken cancellationToken);
    }

    /// <summary>
    /// The device's internal status calls.
    /// </summary>
    public interface IInternalStatus
    {
    }

    /// <summary>
    /// Stand-in for the tracker on its serial port: not a device, but a plain in-memory device
    /// state, in public properties that tests set, from which every call is answered.
    /// </summary>
    public class CommandExecutor : ICommunication, IInternalStatus, Communication.IDeviceInfo, Interfaces.IBluetoothDiscoverable
    {
        /// <summary>
        /// The logged iButton ids; null when the device keeps no login list, which fails the call.
        /// </summary>
        public List<ulong> LoginIds { get; set; } = new List<ulong>();

        /// <summary>
        /// The ids of the sensors attached, by sensor type; a type the device does not know fails
        /// the call.
        /// </summary>
        public Dictionary<SensorType, byte[]> SensorsIds { get; } = new Dictionary<SensorType, byte[]>();

        /// <summary>
        /// The Bluetooth LE devices around, with their services.
        /// </summary>
        public List<BleDeviceState> BleDevices { get; } = new List<BleDeviceState>();

        public Task<Result<ulong[]>> GetLoginIds(CancellationToken cancellationToken)
        {
            return Task.FromResult(LoginIds == null
                ? Result.Fail<ulong[]>("The device keeps no login list.")
                : Result.Ok(LoginIds.ToArray()));
        }

        public Task<Result<byte[]>> GetSenorsIds(SensorType sensorType, CancellationToken cancellationToken)
        {
            return Task.FromResult(SensorsIds.TryGetValue(sensorType, out var ids)
                ? Result.Ok(ids)
                : Result.Fail<byte[]>($"The device knows no {sensorType} sensors."));
        }

        public Task<Result<List<ResponseValue>>> DiscoverBleDevices(CancellationToken cancellationToken)
        {
            return Task.FromResult(Result.Ok(BleDevices
                .SelectMany(x => new[] { new ResponseValue(1, x.Address), new ResponseValue(2, x.SignalStrength), new ResponseValue(3, x.Name) })
                .ToList()));
        }

        public Task<Result<List<ResponseValue>>> GetBleServices(byte[] address, CancellationToken cancellationToken)
        {
            var device = BleDevices.FirstOrDefault(x => x.Address.SequenceEqual(address));
            if (device == null)
            {
                return Task.FromResult(Result.Fail<List<ResponseValue>>("No Bluetooth LE device has this address."));
            }

            return Task.FromResult(Result.Ok(device.Services
                .SelectMany(service => new[] { new ResponseValue(4, service.Uuid) }
                    .Concat(service.Characteristics.SelectMany(x => new[] { new ResponseValue(6, x.Uuid), new ResponseValue(7, x.Property) })))
                .ToList()));
        }
    }

    public class BleDeviceState
    {
        public byte[] Address { get; set; }

        public int SignalStrength { get; set; }

        public string Name { get; set; }

        public List<BleServiceState> Services { get; } = new List<BleServiceState>();
    }

    public class BleServiceState
    {
        public byte[] Uuid { get; set; }

        public List<BleCharacteristicState> Characteristics { get; } = new List<BleCharacteristicState>();
    }

    public class BleCharacteristicState
    {
        public byte[] Uuid { get; set; }

        public byte Property { get; set; }
    }
}
