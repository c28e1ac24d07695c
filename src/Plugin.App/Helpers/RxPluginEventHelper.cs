/*
 * Static Rx subjects serve as an in-process event bus. The two extension methods wrap their
 * arguments in event objects and push them into ChangeOrderStatusEvent or ChangeOrderView, and
 * subscribers receive them on the caller's thread. ViewIsOrderChanged is a BehaviorSubject seeded
 * with false, so a new subscriber first gets the latest value.
 */
using System;
using System.Reactive.Subjects;
using Plugin.App.Enums;
using Plugin.App.Models;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Helpers
{
    public static class RxPluginEventHelper
    {
        public static readonly ISubject<EntityPluginViewEvent<IDeliveryOrder>> ChangeOrderView = new Subject<EntityPluginViewEvent<IDeliveryOrder>>();

        public static readonly ISubject<EntityOrderListEvent> ChangeOrderStatusEvent = new Subject<EntityOrderListEvent>();

        public static readonly ISubject<bool> ViewIsOrderChanged = new BehaviorSubject<bool>(false);

        /// <summary>
        /// Status stays null unless passed, so subscribers may get an event carrying only an order
        /// id and an event type.
        /// </summary>
        public static void ChangeOrderStatus(this Guid orderId, OrderListEventType eventType, DeliveryOrderStatus? status = null)
        {
            ChangeOrderStatusEvent.OnNext(new EntityOrderListEvent
            {
                OrderStatusInfo = new EntityOrderStatus
                {
                    OrderId = orderId,
                    Status = status
                },
                EventType = eventType
            });
        }

        public static void NavigateOrderView(this IDeliveryOrder order, OrderViewState state,
            DeliveryCancelCauseDto cancelCause = null, double height = 0, string comment = null)
        {
            ChangeOrderView.OnNext(new EntityPluginViewEvent<IDeliveryOrder>(order, state, cancelCause, height, comment));
        }
    }
}
