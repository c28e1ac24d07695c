/*
 * Turns a POS delivery order into the widget's OrderModel and keeps its derived fields current.
 * CastToOrderWidget fills the model, then passes its own clock reading to ChangeOrderStatus, which
 * can also re-rate a model later. ChangeTimeTransfer shifts a transfer time by a step and floors
 * the result at zero.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Plugin.App.Enums;
using Plugin.App.Models;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;

namespace Plugin.App.Wpf.Extension
{
    public static class OrderExtension
    {
        /// <summary>
        /// A WPF pack-style relative path into the Plugin assembly's resources; an icon file name
        /// is appended to it to form DeliverySource.
        /// </summary>
        private const string IconPath = "/Plugin;component/App/Wpf/Resources/Images/";

        public static OrderModel CastToOrderWidget(this IDeliveryOrder order, PluginConfiguration configuration)
        {
            // Read once, so the remaining time and the status are judged against the same instant.
            var now = DateTime.Now;
            var duration = order.DeliveryDate - now;
            // The first configured source whose name is set and equals the order's source picks
            // the icon. With no match, FirstOrDefault gives the default tuple, so DeliverySource
            // is null and IsOwnDelivery is false.
            var source = new[]
            {
                (Name: configuration.YandexEatSource, Icon: "yandex.png"),
                (Name: configuration.DeliveryClubSource, Icon: "deliveryclub.png"),
                (Name: configuration.OwnDeliverySource, Icon: "own.png"),
                (Name: configuration.OtherSource, Icon: "other.png")
            }.FirstOrDefault(q => !string.IsNullOrEmpty(q.Name) && q.Name == order.Source);

            // Time left is clamped at zero: due 12:30 and now 12:45 gives −15 minutes, stored as
            // zero. Deleted items are left out, and any processed payment marks the order paid.
            var model = new OrderModel
            {
                OrderId = order.Id,
                OrderNumber = order.Number,
                OrderSum = order.ResultSum,
                Comment = order.Comment,
                CreateTimeOrder = order.OpenTime,
                ExpectedDeliverTime = order.DeliveryDate,
                Duration = duration > TimeSpan.Zero ? duration : TimeSpan.Zero,
                DeliveryType = order.OrderType,
                DeliveryZone = order.DeliveryZone,
                IsPaymentOrder = order.Payments.Any(q => q.Status == PaymentStatus.Processed),
                StepTimeTransfer = order.IsPreorder ? configuration.StepTimeTransferPreorder : configuration.StepTimeTransferDelivery,
                TimeTransfer = TimeSpan.Zero,
                IsOwnDelivery = source.Icon == "own.png",
                DeliverySource = source.Icon == null ? null : new Uri(IconPath + source.Icon, UriKind.Relative),
                DishList = new ObservableCollection<OrderDishDto>(order.Items.Where(q => !q.Deleted).Select(q => new OrderDishDto
                {
                    PositionId = q.Id,
                    ProductId = q.Product.Id,
                    NameDish = q.Product.Name,
                    Modifications = q.Modifications,
                    Count = q.Amount,
                    MeasuringUnitName = q.Product.MeasuringUnit,
                    Price = q.Price
                }))
            };

            return model.ChangeOrderStatus(configuration.MinutesToChangeStatus, now);
        }

        public static OrderModel ChangeOrderStatus(this OrderModel model, int minutesToChangeStatus, DateTime now)
        {
            // Overdue is checked first, so a late order is never New. With 5 minutes, created
            // 12:00 and due 13:00, it is New at 12:03 and Pending at 12:07.
            if (now >= model.ExpectedDeliverTime)
                model.Status = DeliveryOrderStatus.Overdue;
            else if (now - model.CreateTimeOrder < TimeSpan.FromMinutes(minutesToChangeStatus))
                model.Status = DeliveryOrderStatus.New;
            else
                model.Status = DeliveryOrderStatus.Pending;

            return model;
        }

        public static TimeSpan ChangeTimeTransfer(this TimeSpan timeTransfer, int stepMinutes)
        {
            // A negative step lowers the time: 10 minutes with a step of −15 gives −5, which
            // becomes zero.
            var result = timeTransfer.Add(TimeSpan.FromMinutes(stepMinutes));
            return result > TimeSpan.Zero ? result : TimeSpan.Zero;
        }
    }
}
