/*
 * Drives the cancel-cause cards as a user would and follows where they navigate by listening to
 * RxPluginEventHelper.ChangeOrderView. The first test pairs CauseCancelViewModel with CauseService
 * over the in-memory POS. The second runs CauseNoDishViewModel against the order service and the
 * notification view model, so the stop list and the notices can both be checked after one confirm.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Models;
using Plugin.App.Services;
using Plugin.App.Wpf.ViewModel.Notification;
using Plugin.App.Wpf.ViewModel.Order;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.InMemory;
using Serilog.Core;
using Xunit;

namespace Plugin.Tests
{
    public class CauseFlowTests
    {
        /// <summary>
        /// The card lists the POS causes first and the virtual "Нет блюда" entry last. Picking a
        /// real cause leads to CauseComment, and picking the virtual one leads to NoDishCause,
        /// which carries that same entry along.
        /// </summary>
        [Fact]
        public async Task CauseListNavigatesToTheChosenCauseAndTimeTransferStandsOnARealCause()
        {
            using var pos = new PosFixture();
            var order = pos.AddOrder();
            var cause = new CancelCause { Name = "Клиент отказался" };
            pos.Pos.CancelCauses.Add(cause);
            var causeService = new CauseService(pos.Pos);
            var views = new List<EntityPluginViewEvent<IDeliveryOrder>>();
            using var subscription = RxPluginEventHelper.ChangeOrderView.Subscribe(views.Add);

            var card = new CauseCancelViewModel(pos.Orders, causeService, new EntityPluginViewEvent<IDeliveryOrder>(order, OrderViewState.CauseList));
            await card.SelectCauseCommand.Execute(card.CauseList[0]);
            await card.SelectCauseCommand.Execute(card.CauseList[1]);

            Assert.Equal(new[] { (cause.Name, false), ("Нет блюда", true) }, card.CauseList.Select(c => (c.Name, c.IsVirtual)));
            Assert.Equal(new[] { OrderViewState.CauseComment, OrderViewState.NoDishCause }, views.Select(v => v.State).ToArray());
            Assert.Same(card.CauseList[1], views[1].CancelCause);
            Assert.Equal(cause.Id, causeService.GetCancelCause(cause.Name).Id);
            // An empty name yields the time-transfer cause. It is marked virtual yet carries the
            // Id of a real POS cause, here the one cause added above.
            var transfer = causeService.GetCancelCause(string.Empty);
            Assert.True(transfer.IsVirtual);
            Assert.Equal(cause.Id, transfer.Id);
        }

        [Fact]
        public async Task NoDishPutsCheckedDishesOnTheStopListAndNotifies()
        {
            using var pos = new PosFixture();
            var order = pos.AddOrder();
            // Switches the order service into what OrderServiceTests treat as licensed mode.
            // Without it the service does not act on the POS, as
            // ConfirmWithoutLicenceShowsInformation shows for the accept card, and the fixture's
            // Dispose turns it off again.
            RxPluginEventHelper.ViewIsOrderChanged.OnNext(true);
            var notifications = new NotificationManagerViewModel(Logger.None, pos.Notifications);
            var views = new List<EntityPluginViewEvent<IDeliveryOrder>>();
            using var subscription = RxPluginEventHelper.ChangeOrderView.Subscribe(views.Add);
            var cause = new DeliveryCancelCauseDto { Name = "Нет блюда", IsVirtual = true };

            var card = new CauseNoDishViewModel(pos.Orders, new EntityPluginViewEvent<IDeliveryOrder>(order, OrderViewState.NoDishCause, cause));
            card.DishList.Single().IsCheckedDish = true;
            // With the one dish checked, confirming stops its product and moves on to the cancel
            // card. The virtual cause is passed through and the product's name becomes the
            // comment.
            await card.ConfirmCommand.Execute();

            Assert.Contains(pos.Pos.Products[0].Id, pos.Pos.StopList);
            Assert.Equal(OrderViewState.CancelCard, views.Single().State);
            Assert.Same(cause, views.Single().CancelCause);
            Assert.Equal(pos.Pos.Products[0].Name, views.Single().Comment);
            Assert.Equal(NotificationLevel.Information, notifications.NotificationList.Single().Level);

            // A second confirm of the same, already stopped dish ends in a Warning that names the
            // product instead of another Information notice.
            await card.ConfirmCommand.Execute();

            Assert.Equal(NotificationLevel.Warning, notifications.NotificationList.Last().Level);
            Assert.Contains(pos.Pos.Products[0].Name, notifications.NotificationList.Last().Message);
        }
    }
}
