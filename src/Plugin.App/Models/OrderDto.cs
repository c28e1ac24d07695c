/*
 * Links an order id to the delivery order and its view state, and holds a view model typed only as
 * object, so callers must cast it.
 */
using System;
using Plugin.App.Enums;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Models
{
    public class OrderDto
    {
        public Guid OrderId { get; set; }

        public IDeliveryOrder Order { get; set; }

        public OrderViewState State { get; set; }

        public object OrderVM { get; set; }
    }
}
