// Stand-in for UI.Core.Communication: the device's information calls and the notifications the
// program shows.
using System.Windows.Input;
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
    }
}

namespace UI.Core.Communication
{
    /// <summary>
    /// The device's information, keyword, SIM and file calls.
    /// </summary>
    public interface IDeviceInfo
    {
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
