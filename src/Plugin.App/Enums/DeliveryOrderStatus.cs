/*
 * Status kinds for a delivery order; values count from zero in declaration order.
 */
namespace Plugin.App.Enums
{
    public enum DeliveryOrderStatus
    {
        New,
        Pending,
        Overdue
    }
}
