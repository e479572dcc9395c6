// Stand-in for UI.Core.Communication: the device's information calls and the notifications the
// program shows.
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
