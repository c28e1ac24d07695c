/*
 * Pins the rules that turn a POS delivery order into the card model and move that model through
 * time: CastToOrderWidget with a PluginConfiguration, OrderModel.ChangeOrderStatus, and the
 * ChangeTimeTransfer extension on TimeSpan. Every order here is built directly from the in-memory
 * types, with no fixture or services.
 */
using System;
using System.Linq;
using Plugin.App.Enums;
using Plugin.App.Models;
using Plugin.App.Wpf.Extension;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.InMemory;
using Xunit;

namespace Plugin.Tests
{
    public class OrderCardRulesTests
    {
        [Fact]
        public void CastToOrderWidgetFillsTheCardFromThePosOrder()
        {
            // StepTimeTransferPreorder 30 applies to preorders and StepTimeTransferDelivery 20 to
            // the rest, as the second cast below shows once IsPreorder is cleared.
            var configuration = new PluginConfiguration { YandexEatSource = "Yandex", OwnDeliverySource = "Own", StepTimeTransferDelivery = 20, StepTimeTransferPreorder = 30 };
            var product = new Product { Name = "Pizza" };
            var order = new DeliveryOrder { Number = 7, Source = "Own", IsPreorder = true, OpenTime = DateTime.Now.AddMinutes(-30), DeliveryDate = DateTime.Now.AddMinutes(-1) };
            order.ItemList.Add(new OrderItem { Product = product, Price = 300, Amount = 2 });
            // The deleted item is left out of the card, so the dish list holds only the live Pizza
            // with amount 2.
            order.ItemList.Add(new OrderItem { Product = product, Price = 300, Deleted = true });
            order.PaymentList.Add(new PaymentItem { Status = PaymentStatus.Processed, Sum = 600 });

            var model = order.CastToOrderWidget(configuration);

            // IsOwnDelivery and the own.png icon follow from Source matching OwnDeliverySource. A
            // delivery date one minute past makes the card Overdue.
            Assert.Equal((7, 600m, true, true, 30), (model.OrderNumber, model.OrderSum, model.IsPaymentOrder, model.IsOwnDelivery, model.StepTimeTransfer));
            Assert.EndsWith("own.png", model.DeliverySource.OriginalString);
            Assert.Equal(TimeSpan.Zero, model.Duration);
            Assert.Equal(DeliveryOrderStatus.Overdue, model.Status);
            Assert.Equal(("Pizza", 2m), (model.DishList.Single().NameDish, model.DishList.Single().Count));

            order.Source = "Unknown";
            order.IsPreorder = false;
            model = order.CastToOrderWidget(configuration);
            // A source that matches neither configured value gives no icon and is not own
            // delivery.
            Assert.Equal((null, false, 20), (model.DeliverySource, model.IsOwnDelivery, model.StepTimeTransfer));
        }

        [Fact]
        public void ChangeOrderStatusIsNewThenPendingThenOverdue()
        {
            var created = new DateTime(2026, 1, 1, 12, 0, 0);
            // With a step of 10 minutes, the card is New for the first 10 minutes after creation.
            // It is Pending from minute 10 up to the expected delivery at minute 60, and Overdue
            // from then on. The tick-before checks pin each boundary as inclusive at its start.
            var model = new OrderModel { CreateTimeOrder = created, ExpectedDeliverTime = created.AddMinutes(60) };

            Assert.Equal(DeliveryOrderStatus.New, model.ChangeOrderStatus(10, created.AddMinutes(10).AddTicks(-1)).Status);
            Assert.Equal(DeliveryOrderStatus.Pending, model.ChangeOrderStatus(10, created.AddMinutes(10)).Status);
            Assert.Equal(DeliveryOrderStatus.Pending, model.ChangeOrderStatus(10, created.AddMinutes(60).AddTicks(-1)).Status);
            Assert.Equal(DeliveryOrderStatus.Overdue, model.ChangeOrderStatus(10, created.AddMinutes(60)).Status);
        }

        [Fact]
        public void ChangeTimeTransferStepsButNeverGoesBelowZero()
        {
            // The step is added in minutes and the result is clamped at zero: 10 + 15 gives 25,
            // while 10 − 15 gives zero rather than −5.
            Assert.Equal(TimeSpan.FromMinutes(25), TimeSpan.FromMinutes(10).ChangeTimeTransfer(15));
            Assert.Equal(TimeSpan.Zero, TimeSpan.FromMinutes(10).ChangeTimeTransfer(-15));
        }
    }
}
