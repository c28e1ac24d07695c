/*
 * Pairs an event type with the order it concerns, and ChangeOrderStatus builds it.
 */
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public class EntityOrderListEvent
    {
        public OrderListEventType EventType { get; set; }

        public EntityOrderStatus OrderStatusInfo { get; set; }
    }
}
