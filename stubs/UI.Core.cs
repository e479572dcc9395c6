// Stand-in for the UI.Core root namespace: the keyed resource registry that the program's start
// fills, and the device stand-in.
using System;
using System.Collections.Generic;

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
    }
}
