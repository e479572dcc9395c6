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
}
