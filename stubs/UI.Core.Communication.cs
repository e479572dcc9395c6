// Stand-in for UI.Core.Communication: the device's information calls, the notifications the
// program shows and asks, and the keyword and presets events.
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Teltonika.Functional;
using UI.Core.Communication.Models.FileManagement;
using UI.Core.EventMessenger;
using UI.Core.Helpers.Enums;

namespace UI.Core.Communication.Events.Notification
{
    public class MessageNotificationEventArgs
    {
        public MessageNotificationEventArgs(NotificationType type, string message)
        {
            Type = type;
            Message = message;
        }

        public NotificationType Type { get; }

        public string Message { get; }

        public static MessageNotificationEventArgs Success(string message)
        {
            return new MessageNotificationEventArgs(NotificationType.Success, message);
        }

        public static MessageNotificationEventArgs Failure(string message)
        {
            return new MessageNotificationEventArgs(NotificationType.Failure, message);
        }

        public static MessageNotificationEventArgs Info(string message)
        {
            return new MessageNotificationEventArgs(NotificationType.Info, message);
        }

        /// <summary>
        /// Asks for a map of the "lat, lon" coordinates.
        /// </summary>
        public static MessageNotificationEventArgs Coordinates(string coordinates)
        {
            return new MessageNotificationEventArgs(NotificationType.Coordinates, coordinates);
        }
    }

    /// <summary>
    /// Closes the notification shown.
    /// </summary>
    public class HideNotificationEventArgs
    {
    }

    /// <summary>
    /// Tells that a device command runs, with the command that started it.
    /// </summary>
    public class CommandExecutionNotificationEventArgs
    {
        public CommandExecutionNotificationEventArgs(string message, ICommand command)
        {
            Message = message;
            Command = command;
        }

        public string Message { get; }

        public ICommand Command { get; }

        public static CommandExecutionNotificationEventArgs LogCapture(ICommand command)
        {
            return new CommandExecutionNotificationEventArgs("Capturing the log", command);
        }

        public static CommandExecutionNotificationEventArgs DumpCapture(ICommand command)
        {
            return new CommandExecutionNotificationEventArgs("Capturing the dump", command);
        }

        public static CommandExecutionNotificationEventArgs AccCapture(ICommand command)
        {
            return new CommandExecutionNotificationEventArgs("Capturing the accelerometer data", command);
        }

        public static CommandExecutionNotificationEventArgs FilesUploading(ICommand command)
        {
            return new CommandExecutionNotificationEventArgs("Uploading the files", command);
        }

        public static CommandExecutionNotificationEventArgs FilesDownloading(ICommand command)
        {
            return new CommandExecutionNotificationEventArgs("Downloading the files", command);
        }

        public static CommandExecutionNotificationEventArgs FilesDeleting(ICommand command)
        {
            return new CommandExecutionNotificationEventArgs("Deleting the files", command);
        }
    }

    /// <summary>
    /// A question the user answers, awaited by the caller: a success is a yes, a failure a no.
    /// </summary>
    public interface IAwaitableCallBackNotification
    {
        Task<Result> Start(NotificationType type, string message, string title);
    }

    /// <summary>
    /// Sends the question as a notification and keeps it until the user, or a test, answers it
    /// through Answer; it never answers by itself.
    /// </summary>
    public class AwaitableCallBackNotification : IAwaitableCallBackNotification
    {
        private TaskCompletionSource<Result> _answer;

        /// <summary>
        /// The question waiting for an answer, or null.
        /// </summary>
        public string Message { get; private set; }

        public Task<Result> Start(NotificationType type, string message, string title)
        {
            Message = message;
            _answer = new TaskCompletionSource<Result>();
            Messenger.Instance.Send(new MessageNotificationEventArgs(type, message));
            return _answer.Task;
        }

        public void Answer(bool yes)
        {
            Message = null;
            _answer.SetResult(yes ? Result.Ok() : Result.Fail("Declined"));
        }
    }
}

namespace UI.Core.Communication
{
    /// <summary>
    /// The device's information, keyword, SIM and file calls.
    /// </summary>
    public interface IDeviceInfo
    {
        Task<Result<DeviceInfo>> OnGetDeviceInfo(CancellationToken cancellationToken);

        Task<Result<KeywordInfo>> GetKeywordStatus(CancellationToken cancellationToken);

        /// <summary>
        /// The device sets the keyword when both entries match.
        /// </summary>
        Task<Result<KeywordInfo>> SetKeyword(string keyword, string keywordRepeat, CancellationToken cancellationToken);

        Task<Result<KeywordInfo>> ChangeKeyword(string oldKeyword, string newKeyword, CancellationToken cancellationToken);

        Task<Result<KeywordInfo>> RemoveKeyword(CancellationToken cancellationToken);

        /// <summary>
        /// Runs the operation on the active SIM; the reply tells whether the device accepted it.
        /// </summary>
        Task<Result<SimOperationInfo>> OnSimPinOperationAsyncCommand(SimPinOperationCode operationCode, string currentPin, string newPin, CancellationToken cancellationToken);

        Task<Result<List<CertificateInDeviceInfo>>> ListExistingCertificateFiles(CancellationToken cancellationToken);

        Task<Result> UploadCertificateFilesToDevice(IEnumerable<string> fileNames, CancellationToken cancellationToken);

        /// <summary>
        /// Writes each device file into the directory under its own name.
        /// </summary>
        Task<Result> DownloadCertificateFilesFromDevice(IEnumerable<string> paths, string directory, CancellationToken cancellationToken);

        Task<Result> DeleteFilesFromDevice(IEnumerable<string> paths, CancellationToken cancellationToken);
    }

    /// <summary>
    /// The SIM states (numbers of SimStatus), the active SIM (0 the first) with its PIN retries
    /// and lock, and whether the device keeps a keyword.
    /// </summary>
    public class DeviceInfo
    {
        public byte Sim1Status { get; set; }

        public byte Sim2Status { get; set; }

        public int ActiveSim { get; set; }

        public int ActiveSimRetryLeft { get; set; }

        public bool ActiveSimLockEnabled { get; set; }

        public bool KeywordSupported { get; set; }
    }

    /// <summary>
    /// A keyword reply: whether the request was accepted, and the keyword's state after it.
    /// </summary>
    public class KeywordInfo
    {
        public bool ResultSuccess { get; set; }

        public bool IsSecured { get; set; }

        public bool IsAuthorized { get; set; }

        public bool IsLocked { get; set; }

        public int RetryLeft { get; set; }
    }

    public class SimOperationInfo
    {
        public bool Success { get; set; }

        /// <summary>
        /// The device's text on the outcome.
        /// </summary>
        public string Result { get; set; }
    }

    public enum SimPinOperationCode
    {
        EnterPin,
        PinCodeEnable,
        PinCodeDisable,
        ChangePin,
        ToggleSim
    }

    /// <summary>
    /// A keyword was set elsewhere.
    /// </summary>
    public class KeywordSetEventArgs
    {
        public KeywordSetEventArgs(KeywordInfo keywordInfo)
        {
            KeywordInfo = keywordInfo;
        }

        public KeywordInfo KeywordInfo { get; }
    }

    /// <summary>
    /// The keyword was changed elsewhere.
    /// </summary>
    public class KeywordChangedEventArgs
    {
        public KeywordChangedEventArgs(KeywordInfo keywordInfo)
        {
            KeywordInfo = keywordInfo;
        }

        public KeywordInfo KeywordInfo { get; }
    }
}

namespace UI.Core.Communication.Responses.AdvancedResponses
{
    /// <summary>
    /// One status of a device reply: its raw bytes and the value they convert to.
    /// </summary>
    public class StatusData
    {
        public byte[] ByteValue { get; set; }

        public object ConvertedValue { get; set; }
    }
}

namespace UI.Core.Communication.Models.FileManagement
{
    /// <summary>
    /// One certificate file in the device's file system.
    /// </summary>
    public class CertificateInDeviceInfo
    {
        public string Path { get; set; }

        public Helpers.Enums.FileManagement.FileManagementRequestParameterDownloadValue Type { get; set; }
    }
}

namespace UI.Core.Communication.Events.Presets
{
    /// <summary>
    /// A table asks for the presets dialog: to save its data as a preset of the id, or to load
    /// one of them into it.
    /// </summary>
    public class PresetsMessageEventArgs
    {
        public PresetsMessageEventArgs(PresetNotification type, int presetId, DataTable presetData)
        {
            Type = type;
            PresetId = presetId;
            PresetData = presetData;
        }

        public PresetNotification Type { get; }

        public int PresetId { get; }

        public DataTable PresetData { get; }
    }
}

namespace UI.Core.Communication.Events
{
    /// <summary>
    /// How a device reboot went.
    /// </summary>
    public class RebootEventArgs : System.EventArgs
    {
        public RebootEventArgs(Teltonika.WPF.Base.Tools.DeviceRebootState state)
        {
            State = state;
        }

        public Teltonika.WPF.Base.Tools.DeviceRebootState State { get; }
    }

    /// <summary>
    /// The steps of reading the device's records: InProgress comes with the records' count, Sent
    /// and OnError with the valid and corrupted records of a batch, Failed with the error.
    /// </summary>
    public enum ReadRecordsState
    {
        Started,
        InProgress,
        Sent,
        OnError,
        Finished,
        Failed
    }
}
