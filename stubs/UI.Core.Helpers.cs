// Stand-in for UI.Core.Helpers: enums and helpers shared across the configurator.
namespace UI.Core.Helpers.Enums
{
    public enum NotificationType
    {
        Success,
        Failure,
        Info,
        Coordinates,
        YesNo
    }

    public enum SensorType
    {
        LlsFuel
    }
}

namespace UI.Core.Helpers.Types
{
    public static class TypeConverter
    {
        /// <summary>
        /// The text read as a value of the type, in the invariant culture.
        /// </summary>
        public static object Convert(System.Type type, string value)
        {
            return System.Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

namespace UI.Core.Helpers.Extensions
{
    public static class ObjectExtensions
    {
        public static void IfNotNull<T>(this T item, System.Action<T> action) where T : class
        {
            if (item != null)
            {
                action(item);
            }
        }
    }
}
