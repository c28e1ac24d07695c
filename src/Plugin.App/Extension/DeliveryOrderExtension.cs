/*
 * Read-only helpers over the POS API. One checks that every cafe session is closed, which is also
 * true when there are none; the other lists an order's undeleted items that were never printed.
 */
using System.Collections.Generic;
using System.Linq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Extension
{
    public static class DeliveryOrderExtension
    {
        public static bool IsAllCafeSessionsClosed(this IOperationService operationService)
        {
            return operationService.GetCafeSessions().All(session => session.IsClosed);
        }

        public static List<IOrderItem> GetOrderCookingItems(this IDeliveryOrder order)
        {
            return order.Items.Where(item => !item.Deleted && item.PrintTime == null).ToList();
        }
    }
}
