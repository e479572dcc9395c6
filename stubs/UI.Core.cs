// Stand-in for the UI.Core root namespace: the keyed resource registry that the program's start
// fills, and the device stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Configuration.Generator;
using SerialPortWrapper;
using Teltonika.Functional;
using UI.Core.Communication;
using UI.Core.Communication.Events;
using UI.Core.Communication.Models.FileManagement;
using UI.Core.Communication.Responses.AdvancedResponses;
using UI.Core.Conventions;
using UI.Core.Device;
using UI.Core.Helpers;
using UI.Core.Helpers.Enums;
using UI.Core.Helpers.Enums.FileManagement;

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
        Task<Result<List<ResponseValue>>> OnGetIoStatus(CancellationToken cancellationToken);
        Task<Result<string>> CaptureLog(TimeSpan captureTime, CancellationToken cancellationToken);
        Task<Result> CaptureDump(string directory, CancellationToken cancellationToken);
        Task<Result> OnStoreConfigurationToFileAsyncCommand(Result<GeneratedConfiguration> configuration, string path, CancellationToken cancellationToken);
        Task<Result> StartCaptureAcc(int captureSeconds, CancellationToken cancellationToken);
        Task<Result> StopCaptureAcc();
        Task<Result> UploadAccData(string directory);
        Task<Result> ToggleOnDout(int id, CancellationToken cancellationToken);
        Task<Result> ToggleOffDout(int id, CancellationToken cancellationToken);

        /// <summary>
        /// The ids of the iButtons logged in on the device.
        /// </summary>
        Task<Result<ulong[]>> GetLoginIds(CancellationToken cancellationToken);

        /// <summary>
        /// Connects to the device, which gives the current device its identity; reconnect is true
        /// when the device connected before, as after a reboot.
        /// </summary>
        Task<Result> OnConnectAsyncCommand(CancellationToken cancellationToken, bool reconnect);

        Task<Result> OnDisconnectAsyncCommand(CancellationToken cancellationToken);

        Task<Result> OnRebootAsyncCommand(CancellationToken cancellationToken);

        /// <summary>
        /// Reads the device's records, telling progress each step with its count or error.
        /// </summary>
        Task<Result> OnReadRecordsAsyncCommand(Action<ReadRecordsState, int, string> progress, CancellationToken cancellationToken);
    }

    /// <summary>
    /// The device's internal status calls.
    /// </summary>
    public interface IInternalStatus
    {
        Task<Result<List<ResponseValue>>> OnGetInternalStatus(CancellationToken cancellationToken);
        Task<Result> OnResetSentData(CancellationToken cancellationToken);
        Task<Result> OnResetReceivedData(CancellationToken cancellationToken);
        Task<Result> OnResetSentSms(CancellationToken cancellationToken);
        Task<Result> OnResetReceivedSms(CancellationToken cancellationToken);
    }

    /// <summary>
    /// Stand-in for the tracker on its serial port: not a device, but a plain in-memory device
    /// state, in public properties that tests set, from which every call is answered.
    /// </summary>
    public class CommandExecutor : ICommunication, IInternalStatus, Communication.IDeviceInfo, Interfaces.IBluetoothDiscoverable
    {
        // The Status page's device state: the status and I/O status replies, the outputs, the
        // captured data and the parameters a configuration file stores.

        /// <summary>
        /// The status reply by id; the outputs add their two entries, 0x30F and 0x317.
        /// </summary>
        public Dictionary<uint, StatusData> Statuses { get; } = new Dictionary<uint, StatusData>();

        public Dictionary<uint, StatusData> IoStatuses { get; } = new Dictionary<uint, StatusData>();

        /// <summary>
        /// The digital outputs by id (0 to 7), on or off.
        /// </summary>
        public SortedDictionary<int, bool> Outputs { get; } = new SortedDictionary<int, bool>();

        public string DeviceLog { get; set; }

        public byte[] Dump { get; set; }

        public string AccData { get; set; }

        public bool AccCaptureRunning { get; set; }

        public Dictionary<int, string> Parameters { get; } = new Dictionary<int, string>();

        public Task<Result<List<ResponseValue>>> OnGetInternalStatus(CancellationToken cancellationToken)
        {
            var reply = Statuses.Select(x => new ResponseValue((int)x.Key, x.Value)).ToList();
            if (Outputs.Count > 0)
            {
                // 0x30F: the output count, then 1 or 0 per output; 0x317: the states and the mask.
                var states = (byte)Outputs.Where(x => x.Value).Sum(x => 1 << x.Key);
                var mask = (byte)Outputs.Sum(x => 1 << x.Key);
                var text = Outputs.Count + string.Concat(Outputs.Values.Select(x => x ? '1' : '0'));
                // Raw bytes convert to nothing else: the dynamic outputs' value is their status data.
                var dynamicDouts = new StatusData { ByteValue = new[] { states, mask } };
                dynamicDouts.ConvertedValue = dynamicDouts;
                reply.Add(new ResponseValue(0x30F, new StatusData { ConvertedValue = text }));
                reply.Add(new ResponseValue(0x317, dynamicDouts));
            }

            return Task.FromResult(Result.Ok(reply));
        }

        public Task<Result<List<ResponseValue>>> OnGetIoStatus(CancellationToken cancellationToken)
        {
            return Task.FromResult(Result.Ok(IoStatuses.Select(x => new ResponseValue((int)x.Key, x.Value)).ToList()));
        }

        public Task<Result> OnResetSentData(CancellationToken cancellationToken) => ResetCounter(0x220U);

        public Task<Result> OnResetReceivedData(CancellationToken cancellationToken) => ResetCounter(0x221U);

        public Task<Result> OnResetSentSms(CancellationToken cancellationToken) => ResetCounter(0x222U);

        public Task<Result> OnResetReceivedSms(CancellationToken cancellationToken) => ResetCounter(0x223U);

        private Task<Result> ResetCounter(uint id)
        {
            if (!Statuses.ContainsKey(id))
            {
                return Task.FromResult(Result.Fail($"The device has no counter {id:X}."));
            }

            Statuses[id] = new StatusData { ByteValue = new byte[4], ConvertedValue = 0u };
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> ToggleOnDout(int id, CancellationToken cancellationToken) => SetOutput(id, true);

        public Task<Result> ToggleOffDout(int id, CancellationToken cancellationToken) => SetOutput(id, false);

        private Task<Result> SetOutput(int id, bool on)
        {
            if (!Outputs.ContainsKey(id))
            {
                return Task.FromResult(Result.Fail($"The device has no output {id + 1}."));
            }

            Outputs[id] = on;
            return Task.FromResult(Result.Ok());
        }

        /// <summary>
        /// The device logs for the capture time; a capture stopped before then sends no log.
        /// </summary>
        public async Task<Result<string>> CaptureLog(TimeSpan captureTime, CancellationToken cancellationToken)
        {
            try
            {
                await Task.Delay(captureTime, cancellationToken);
            }
            catch (OperationCanceledException)
            {
                return Result.Fail<string>("The capture was stopped.");
            }

            return DeviceLog == null ? Result.Fail<string>("The device sent no log.") : Result.Ok(DeviceLog);
        }

        public Task<Result> CaptureDump(string directory, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromResult(Result.Fail("The capture was stopped."));
            }

            if (Dump == null)
            {
                return Task.FromResult(Result.Fail("The device sent no dump."));
            }

            File.WriteAllBytes(Path.Combine(directory, "dump.bin"), Dump);
            return Task.FromResult(Result.Ok());
        }

        /// <summary>
        /// Writes the parameters as the semicolon-separated id:value pairs of a .cfg file, after the
        /// configuration's Version, HwVersion and SpecId pairs.
        /// </summary>
        public Task<Result> OnStoreConfigurationToFileAsyncCommand(Result<GeneratedConfiguration> configuration, string path, CancellationToken cancellationToken)
        {
            if (configuration.IsFailure)
            {
                return Task.FromResult(Result.Fail(configuration.Error));
            }

            var header = new[] { $"Version:{configuration.Value.Version}", $"HwVersion:{configuration.Value.HwVersion}", $"SpecId:{configuration.Value.SpecId}" };
            File.WriteAllText(path, string.Join(";", header.Concat(Parameters.Select(x => $"{x.Key}:{x.Value}"))));
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> StartCaptureAcc(int captureSeconds, CancellationToken cancellationToken)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return Task.FromResult(Result.Fail("The capture was stopped."));
            }

            AccCaptureRunning = true;
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> StopCaptureAcc()
        {
            if (!AccCaptureRunning)
            {
                return Task.FromResult(Result.Fail("No accelerometer capture is running."));
            }

            AccCaptureRunning = false;
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> UploadAccData(string directory)
        {
            if (AccData == null)
            {
                return Task.FromResult(Result.Fail("The device holds no accelerometer data."));
            }

            File.WriteAllText(Path.Combine(directory, "accelerometer.csv"), AccData);
            return Task.FromResult(Result.Ok());
        }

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

        // The Security page's device state: the two SIMs and the active one, the keyword and the
        // certificate files.

        /// <summary>
        /// The tries a SIM PIN or the keyword has; a right entry gives them all back.
        /// </summary>
        public const int Retries = 3;

        public SimState Sim1 { get; } = new SimState();

        public SimState Sim2 { get; } = new SimState();

        /// <summary>
        /// 0 for the first SIM, 1 for the second.
        /// </summary>
        public int ActiveSim { get; set; }

        public bool KeywordSupported { get; set; } = true;

        /// <summary>
        /// Null while no keyword is set.
        /// </summary>
        public string Keyword { get; set; }

        /// <summary>
        /// Whether this connection has given the right keyword; only then may it remove it.
        /// </summary>
        public bool KeywordAuthorized { get; set; }

        /// <summary>
        /// At 0 the keyword is locked.
        /// </summary>
        public int KeywordRetryLeft { get; set; } = Retries;

        public List<CertificateFileState> CertificateFiles { get; } = new List<CertificateFileState>();

        private SimState ActiveSimState => ActiveSim == 0 ? Sim1 : Sim2;

        public Task<Result<DeviceInfo>> OnGetDeviceInfo(CancellationToken cancellationToken)
        {
            return Task.FromResult(Result.Ok(new DeviceInfo
            {
                Sim1Status = Sim1.Status.Value,
                Sim2Status = Sim2.Status.Value,
                ActiveSim = ActiveSim,
                ActiveSimRetryLeft = ActiveSimState.RetryLeft,
                ActiveSimLockEnabled = ActiveSimState.LockEnabled,
                KeywordSupported = KeywordSupported
            }));
        }

        public Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken) => KeywordReply(true);

        /// <summary>
        /// A keyword already set can only be changed.
        /// </summary>
        public Task<Result<KeywordInfo>> SetKeyword(string keyword, string keywordRepeat, CancellationToken cancellationToken)
        {
            if (Keyword != null || string.IsNullOrEmpty(keyword) || keyword != keywordRepeat)
            {
                return KeywordReply(false);
            }

            Keyword = keyword;
            KeywordAuthorized = true;
            return KeywordReply(true);
        }

        /// <summary>
        /// A wrong old keyword is refused and uses up a try.
        /// </summary>
        public Task<Result<KeywordInfo>> ChangeKeyword(string oldKeyword, string newKeyword, CancellationToken cancellationToken)
        {
            if (Keyword == null || KeywordRetryLeft == 0)
            {
                return KeywordReply(false);
            }

            if (oldKeyword != Keyword)
            {
                KeywordRetryLeft--;
                KeywordAuthorized = false;
                return KeywordReply(false);
            }

            Keyword = newKeyword;
            KeywordAuthorized = true;
            KeywordRetryLeft = Retries;
            return KeywordReply(true);
        }

        public Task<Result<KeywordInfo>> RemoveKeyword(CancellationToken cancellationToken)
        {
            if (Keyword == null || !KeywordAuthorized)
            {
                return KeywordReply(false);
            }

            Keyword = null;
            return KeywordReply(true);
        }

        private Task<Result<KeywordInfo>> KeywordReply(bool success)
        {
            return Task.FromResult(Result.Ok(new KeywordInfo
            {
                ResultSuccess = success,
                IsSecured = Keyword != null,
                IsAuthorized = KeywordAuthorized,
                IsLocked = KeywordRetryLeft == 0,
                RetryLeft = KeywordRetryLeft
            }));
        }

        /// <summary>
        /// Entering the PIN needs a SIM that asks for it, the other operations a working SIM; a
        /// wrong PIN is refused and uses up a try. Toggling needs the other SIM present.
        /// </summary>
        public Task<Result<SimOperationInfo>> OnSimPinOperationAsyncCommand(SimPinOperationCode operationCode, string currentPin, string newPin, CancellationToken cancellationToken)
        {
            var sim = ActiveSimState;
            if (operationCode == SimPinOperationCode.ToggleSim)
            {
                if ((ActiveSim == 0 ? Sim2 : Sim1).Status == SimStatus.Absent)
                {
                    return SimReply(false, "The other SIM is absent");
                }

                ActiveSim = 1 - ActiveSim;
                return SimReply(true, "Active SIM changed");
            }

            if (sim.Status != (operationCode == SimPinOperationCode.EnterPin ? SimStatus.PinNeed : SimStatus.Working))
            {
                return SimReply(false, "SIM not ready");
            }

            if (sim.RetryLeft == 0)
            {
                return SimReply(false, "SIM is blocked");
            }

            if (currentPin != sim.Pin)
            {
                sim.RetryLeft--;
                return SimReply(false, $"Wrong PIN, {sim.RetryLeft} attempts left");
            }

            sim.RetryLeft = Retries;
            switch (operationCode)
            {
                case SimPinOperationCode.EnterPin:
                    sim.Status = SimStatus.Working;
                    break;
                case SimPinOperationCode.PinCodeEnable:
                    sim.LockEnabled = true;
                    break;
                case SimPinOperationCode.PinCodeDisable:
                    sim.LockEnabled = false;
                    break;
                case SimPinOperationCode.ChangePin:
                    sim.Pin = newPin;
                    break;
            }

            return SimReply(true, "PIN accepted");
        }

        private static Task<Result<SimOperationInfo>> SimReply(bool success, string text)
        {
            return Task.FromResult(Result.Ok(new SimOperationInfo { Success = success, Result = text }));
        }

        public Task<Result<List<CertificateInDeviceInfo>>> ListExistingCertificateFiles(CancellationToken cancellationToken)
        {
            return Task.FromResult(Result.Ok(CertificateFiles.Select(x => new CertificateInDeviceInfo { Path = x.Path, Type = x.Type }).ToList()));
        }

        /// <summary>
        /// Each file is stored under its name: a .key file as a private key, a .crt file as a
        /// client certificate, any other as a CA certificate.
        /// </summary>
        public Task<Result> UploadCertificateFilesToDevice(IEnumerable<string> fileNames, CancellationToken cancellationToken)
        {
            try
            {
                foreach (var fileName in fileNames)
                {
                    var type = fileName.EndsWith(".key") ? FileManagementRequestParameterDownloadValue.PrivateKey
                        : fileName.EndsWith(".crt") ? FileManagementRequestParameterDownloadValue.ClientCertificate
                        : FileManagementRequestParameterDownloadValue.CaCertificate;
                    CertificateFiles.RemoveAll(x => x.Path == Path.GetFileName(fileName));
                    CertificateFiles.Add(new CertificateFileState { Path = Path.GetFileName(fileName), Type = type, Content = File.ReadAllBytes(fileName) });
                }
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return Task.FromResult(Result.Fail(ex.Message));
            }

            return Task.FromResult(Result.Ok());
        }

        public Task<Result> DownloadCertificateFilesFromDevice(IEnumerable<string> paths, string directory, CancellationToken cancellationToken)
        {
            foreach (var path in paths)
            {
                var file = CertificateFiles.FirstOrDefault(x => x.Path == path);
                if (file == null)
                {
                    return Task.FromResult(Result.Fail($"The device has no file {path}."));
                }

                File.WriteAllBytes(Path.Combine(directory, Path.GetFileName(path)), file.Content);
            }

            return Task.FromResult(Result.Ok());
        }

        public Task<Result> DeleteFilesFromDevice(IEnumerable<string> paths, CancellationToken cancellationToken)
        {
            foreach (var path in paths)
            {
                if (CertificateFiles.RemoveAll(x => x.Path == path) == 0)
                {
                    return Task.FromResult(Result.Fail($"The device has no file {path}."));
                }
            }

            return Task.FromResult(Result.Ok());
        }

        // The connection: the device's identity, which connecting gives the current device, its
        // reboots and its records. The identity starts as that of the shipped configuration's
        // version.

        /// <summary>
        /// The configurator's view of this device, which connecting fills.
        /// </summary>
        public CurrentDevice CurrentDevice { get; set; }

        /// <summary>
        /// Whether the device answers on its port; one that does not cannot be connected.
        /// </summary>
        public bool Available { get; set; } = true;

        public bool Connected { get; set; }

        public string Imei { get; set; } = "000000000000001";

        public string FmType { get; set; } = "TRACKER";

        public string HardwareVersion { get; set; } = "TRACKER:1";

        public string FirmwareVersion { get; set; } = "1.0.0";

        public string[] HardwareInfo { get; set; }

        public FwHwFeatures FwHwFeatures { get; set; } = new FwHwFeatures();

        public DeviceFeatures DeviceFeatures { get; set; } = DeviceFeatures.InternalStatuses;

        public StatusProtocolFeatures StatusProtocolFeatures { get; set; }

        public int Reboots { get; set; }

        /// <summary>
        /// The records the device keeps, true a valid one and false a corrupted one; they are sent
        /// in batches of RecordsBatch.
        /// </summary>
        public List<bool> Records { get; } = new List<bool>();

        public const int RecordsBatch = 10;

        /// <summary>
        /// A new connection has not given the keyword yet.
        /// </summary>
        public Task<Result> OnConnectAsyncCommand(CancellationToken cancellationToken, bool reconnect)
        {
            if (!Available)
            {
                return Task.FromResult(Result.Fail("The device does not answer."));
            }

            Connected = true;
            KeywordAuthorized = false;
            CurrentDevice.Imei = Imei;
            CurrentDevice.FmType = FmType;
            CurrentDevice.HardwareVersion = HardwareVersion;
            CurrentDevice.FirmwareVersion = FirmwareVersion;
            CurrentDevice.HardwareInfo = HardwareInfo;
            CurrentDevice.FwHwFeatures = FwHwFeatures;
            CurrentDevice.DeviceFeatures = DeviceFeatures;
            CurrentDevice.StatusProtocolFeatures = StatusProtocolFeatures;
            CurrentDevice.Connected = true;
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> OnDisconnectAsyncCommand(CancellationToken cancellationToken)
        {
            if (!Connected)
            {
                return NotConnected();
            }

            Connected = false;
            CurrentDevice.Connected = false;
            return Task.FromResult(Result.Ok());
        }

        /// <summary>
        /// The device restarts; the connection stays until it is closed.
        /// </summary>
        public Task<Result> OnRebootAsyncCommand(CancellationToken cancellationToken)
        {
            if (!Connected)
            {
                return NotConnected();
            }

            Reboots++;
            return Task.FromResult(Result.Ok());
        }

        public Task<Result> OnReadRecordsAsyncCommand(Action<ReadRecordsState, int, string> progress, CancellationToken cancellationToken)
        {
            if (!Connected)
            {
                progress(ReadRecordsState.Failed, 0, "The device is not connected.");
                return NotConnected();
            }

            progress(ReadRecordsState.Started, 0, null);
            progress(ReadRecordsState.InProgress, Records.Count, null);
            for (var i = 0; i < Records.Count; i += RecordsBatch)
            {
                var batch = Records.Skip(i).Take(RecordsBatch).ToList();
                var valid = batch.Count(x => x);
                if (valid > 0)
                {
                    progress(ReadRecordsState.Sent, valid, null);
                }

                if (valid < batch.Count)
                {
                    progress(ReadRecordsState.OnError, batch.Count - valid, null);
                }
            }

            progress(ReadRecordsState.Finished, Records.Count, null);
            return Task.FromResult(Result.Ok());
        }

        private static Task<Result> NotConnected()
        {
            return Task.FromResult(Result.Fail("The device is not connected."));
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

    /// <summary>
    /// One SIM of the device: its state, PIN, tries left and whether the PIN protects it.
    /// </summary>
    public class SimState
    {
        public SimStatus Status { get; set; } = SimStatus.Absent;

        public string Pin { get; set; }

        public int RetryLeft { get; set; } = CommandExecutor.Retries;

        public bool LockEnabled { get; set; }
    }

    public class CertificateFileState
    {
        public string Path { get; set; }

        public FileManagementRequestParameterDownloadValue Type { get; set; }

        public byte[] Content { get; set; }
    }
}
