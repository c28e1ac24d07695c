/*
 * Kinds of change that can be reported for the order list.
 */
namespace Plugin.App.Enums
{
    public enum OrderListEventType
    {
        Add,
        Create,
        Update,
        Remove
    }
}
