/*
 * Order service used by the cards: DynamicData change streams of delivery orders and their DTOs
 * keyed by Guid, a snapshot list, start and stop, and confirm, cancel, stop-list and order-model
 * operations.
 */
using System;
using System.Collections.Generic;
using DynamicData;
using Plugin.App.Models;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Interfaces
{
    public interface IOrderService
    {
        IObservable<IChangeSet<IDeliveryOrder, Guid>> OrderListConnect();

        IObservable<IChangeSet<OrderDto, Guid>> OrderDtoListConnect();

        List<IDeliveryOrder> GetDeliveryOrders();

        void Start();

        void Stop();

        void ConfirmOrder(Guid orderId);

        void CancelOrder(Guid cancelCauseId, Guid orderId, string comment);

        void AddStopList(List<OrderDishDto> positionToStopList);

        OrderModel? GetOrderModel(Guid orderId);
    }
}
