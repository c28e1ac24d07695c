/*
 * Exercises OrderService over the in-memory POS through PosFixture: which delivery orders it
 * loads, whether it keeps following POS changes, and what confirming and cancelling do to the POS.
 * The licence is modelled by RxPluginEventHelper.ViewIsOrderChanged: pushing true loads and
 * follows orders, while Start alone gives the limited load. The accept and cancel cards are driven
 * through their CompletedCommand, and cancel results that land later are awaited with
 * PosFixture.WaitUntil.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModel.Order;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.InMemory;
using Xunit;

namespace Plugin.Tests
{
    public class OrderServiceTests
    {
        /// <summary>
        /// Sorted so that comparisons ignore the order in which the service returns its orders.
        /// </summary>
        private static Guid[] LoadedIds(PosFixture pos) => pos.Orders.GetDeliveryOrders().Select(o => o.Id).OrderBy(id => id).ToArray();

        [Fact]
        public void WithoutLicenceLoadsTwoMatchingOrdersAndDoesNotFollow()
        {
            using var pos = new PosFixture();
            pos.AddOrder();
            pos.AddOrder(OrderStatus.Bill);
            pos.AddOrder();
            pos.AddOrder(OrderStatus.Closed);
            pos.AddOrder(itemStatus: OrderItemStatus.CookingStarted);

            pos.Orders.Start();
            pos.AddOrder();

            var loaded = pos.Orders.GetDeliveryOrders();
            Assert.Equal(2, loaded.Count);
            Assert.All(loaded, order => Assert.Contains(order.Id, pos.Pos.Orders.Take(3).Select(o => o.Id)));
        }

        [Fact]
        public void WithLicenceLoadsAllMatchingOrdersAndFollowsThePos()
        {
            using var pos = new PosFixture();
            var cooking = pos.AddOrder();
            var kept = pos.AddOrder(OrderStatus.Bill);
            var closed = pos.AddOrder();
            pos.AddOrder(OrderStatus.Deleted);

            // Pushing the licence flag alone loads the orders; Start is not called in this test.
            RxPluginEventHelper.ViewIsOrderChanged.OnNext(true);
            Assert.Equal(new[] { cooking.Id, kept.Id, closed.Id }.OrderBy(id => id), LoadedIds(pos));

            // The new order is picked up, while the order that was closed and the one whose only
            // item finished cooking drop out. The Deleted order never appears.
            var created = pos.AddOrder();
            pos.Pos.Change(closed.Id, o => o.Status = OrderStatus.Closed);
            pos.Pos.Change(cooking.Id, o => o.ItemList[0].Status = OrderItemStatus.CookingCompleted);

            Assert.Equal(new[] { kept.Id, created.Id }.OrderBy(id => id), LoadedIds(pos));
        }

        [Fact]
        public async Task ConfirmSendsTheOrderToTheKitchen()
        {
            using var pos = new PosFixture();
            var order = pos.AddOrder();
            RxPluginEventHelper.ViewIsOrderChanged.OnNext(true);

            await new AcceptAnimationViewModel(pos.Orders, new EntityPluginViewEvent<IDeliveryOrder>(order, OrderViewState.ConfirmCard)).CompletedCommand.Execute();

            Assert.NotNull(order.ConfirmTime);
            Assert.All(order.ItemList, item => Assert.NotNull(item.PrintTime));
            Assert.Empty(pos.Orders.GetDeliveryOrders());
        }

        [Fact]
        public async Task ConfirmWithoutLicenceShowsInformation()
        {
            using var pos = new PosFixture();
            var order = pos.AddOrder();
            pos.Orders.Start();
            var views = new List<EntityPluginViewEvent<IDeliveryOrder>>();
            using var subscription = RxPluginEventHelper.ChangeOrderView.Subscribe(views.Add);

            await new AcceptAnimationViewModel(pos.Orders, new EntityPluginViewEvent<IDeliveryOrder>(order, OrderViewState.ConfirmCard)).CompletedCommand.Execute();

            // Without the licence the card only switches to the information view, and the order
            // stays unconfirmed and unprinted.
            Assert.Equal(OrderViewState.Information, views.Single().State);
            Assert.Null(order.ConfirmTime);
            Assert.Null(order.ItemList[0].PrintTime);
        }

        [Fact]
        public void ConfirmOfAnOrderGoneFromThePosNamesTheOrderAndKeepsIt()
        {
            using var pos = new PosFixture();
            var order = pos.AddOrder();
            RxPluginEventHelper.ViewIsOrderChanged.OnNext(true);
            // The order leaves the POS list only, so the service still has it loaded when
            // ConfirmOrder looks up its id.
            lock (pos.Pos.Orders) pos.Pos.Orders.Remove(order);

            // The failure is an ArgumentNullException naming orderId, and the service keeps the
            // order rather than dropping it.
            Assert.Equal("orderId", Assert.Throws<ArgumentNullException>(() => pos.Orders.ConfirmOrder(order.Id)).ParamName);
            Assert.Single(pos.Orders.GetDeliveryOrders());
        }

        /// <summary>
        /// Builds a cancellable order: a processed 1000 payment, a second item already printed to
        /// the kitchen, one real cancel cause, and one cafe session that is open or closed as
        /// asked. The card carries that cause as a DTO with the comment "late". The fixture is
        /// returned undisposed, so each caller disposes it.
        /// </summary>
        private static (PosFixture, DeliveryOrder, CancelAnimationViewModel, CancelCause) PrepareCancel(bool sessionOpen)
        {
            var pos = new PosFixture();
            var order = pos.AddOrder(payment: PaymentStatus.Processed);
            order.ItemList.Add(new OrderItem { Product = pos.Pos.Products[0], PrintTime = DateTime.Now, Status = OrderItemStatus.PrintedNotCooking });
            var cause = new CancelCause { Name = "Клиент отказался" };
            pos.Pos.CancelCauses.Add(cause);
            pos.Pos.CafeSessions.Add(new CafeSession { IsClosed = !sessionOpen });
            RxPluginEventHelper.ViewIsOrderChanged.OnNext(true);
            var card = new CancelAnimationViewModel(pos.Orders, new EntityPluginViewEvent<IDeliveryOrder>(order, OrderViewState.CancelCard,
                new DeliveryCancelCauseDto { Id = cause.Id, Name = cause.Name }, 0, "late"));
            return (pos, order, card, cause);
        }

        [Fact]
        public async Task CancelUndoesPrintsAndPaymentsThenCancelsTheDelivery()
        {
            var (pos, order, card, cause) = PrepareCancel(sessionOpen: true);
            using (pos)
            {
                await card.CompletedCommand.Execute();

                // The cancel completes after the command returns, so the test waits for the
                // Deleted status before checking the rest.
                PosFixture.WaitUntil(() => order.Status == OrderStatus.Deleted);
                // The printed item is deleted and the payment is set back to New, and the delivery
                // is cancelled with the card's cause and comment.
                Assert.True(order.ItemList[1].Deleted);
                Assert.Equal(PaymentStatus.New, order.PaymentList[0].Status);
                Assert.Same(cause, order.CancelCause);
                Assert.Equal("late", order.CancelComment);
                PosFixture.WaitUntil(() => pos.Orders.GetDeliveryOrders().Count == 0);
            }
        }

        [Fact]
        public async Task CancelWithAllCafeSessionsClosedOnlyReportsTheError()
        {
            var (pos, order, card, _) = PrepareCancel(sessionOpen: false);
            using (pos)
            {
                await card.CompletedCommand.Execute();

                // With every cafe session closed the POS gets one error message and nothing else
                // changes: the order stays New, the payment stays processed, and the order stays
                // loaded.
                Assert.Single(pos.Pos.ErrorMessages);
                Assert.Equal(OrderStatus.New, order.Status);
                Assert.Equal(PaymentStatus.Processed, order.PaymentList[0].Status);
                Assert.Single(pos.Orders.GetDeliveryOrders());
            }
        }

        [Fact]
        public async Task CancelWithACauseThePosNoLongerHasKeepsTheOrderAndSaysWhy()
        {
            var (pos, order, card, cause) = PrepareCancel(sessionOpen: true);
            using (pos)
            {
                // The cause is removed from the POS after the card was built, so its Id no longer
                // resolves when the cancel runs.
                pos.Pos.CancelCauses.Remove(cause);

                await card.CompletedCommand.Execute();

                // The cause failure shows only in the fixture's captured log, so the test waits
                // for an event that carries an exception and then checks its message.
                PosFixture.WaitUntil(() => pos.Logged.Exists(e => e.Exception != null));
                Assert.StartsWith("Failed to get cancellation reason", pos.Logged.Single(e => e.Exception != null).Exception.Message);
                Assert.Single(pos.Pos.ErrorMessages);
                Assert.Equal(OrderStatus.New, order.Status);
                Assert.Single(pos.Orders.GetDeliveryOrders());
            }
        }
    }
}
