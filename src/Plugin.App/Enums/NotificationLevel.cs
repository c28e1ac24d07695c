/*
 * Severity levels that can be attached to a notification.
 */
namespace Plugin.App.Enums
{
    public enum NotificationLevel
    {
        Information,
        Warning
    }
}
