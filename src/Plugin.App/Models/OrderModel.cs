/*
 * Reactive models for displaying a delivery order, in which OrderModel holds order-level values
 * and a DishList of OrderDishDto rows. ReactiveUI.Fody weaves each [Reactive] property into a
 * setter that raises change notifications, so bound views refresh on assignment.
 */
using System;
using System.Collections.ObjectModel;
using Plugin.App.Enums;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.Data.Organization;

namespace Plugin.App.Models
{
    public class OrderDishDto : ReactiveObject
    {
        [Reactive]
        public Guid PositionId { get; set; }

        [Reactive]
        public Guid ProductId { get; set; }

        [Reactive]
        public bool IsCheckedDish { get; set; }

        [Reactive]
        public string NameDish { get; set; }

        [Reactive]
        public string Modifications { get; set; }

        /// <summary>
        /// Count is decimal, so it can hold fractional quantities.
        /// </summary>
        [Reactive]
        public decimal Count { get; set; }

        [Reactive]
        public string MeasuringUnitName { get; set; }

        [Reactive]
        public decimal Price { get; set; }
    }

    public class OrderModel : ReactiveObject
    {
        [Reactive]
        public DeliveryOrderStatus Status { get; set; }

        [Reactive]
        public decimal OrderSum { get; set; }

        [Reactive]
        public bool IsPaymentOrder { get; set; }

        [Reactive]
        public OrderServiceTypes DeliveryType { get; set; }

        [Reactive]
        public Uri DeliverySource { get; set; }

        [Reactive]
        public bool IsOwnDelivery { get; set; }

        [Reactive]
        public DateTime CreateTimeOrder { get; set; }

        [Reactive]
        public string DeliveryZone { get; set; }

        [Reactive]
        public string Comment { get; set; }

        [Reactive]
        public int OrderNumber { get; set; }

        [Reactive]
        public TimeSpan Duration { get; set; }
         
        [Reactive]
        public int StepTimeTransfer { get; set; }

        [Reactive]
        public Guid OrderId { get; set; }

        /// <summary>
        /// Assigning a new collection raises a property change, while adding or removing items
        /// raises collection change events instead.
        /// </summary>
        [Reactive]
        public ObservableCollection<OrderDishDto> DishList { get; set; }

        [Reactive]
        public TimeSpan TimeTransfer { get; set; }

        [Reactive]
        public DateTime ExpectedDeliverTime {get; set;}

        public OrderModel()
        {
            // The list starts empty rather than null, so bindings and Add calls work before any
            // dishes are loaded.
            DishList = new ObservableCollection<OrderDishDto>();
        }
    }
}
