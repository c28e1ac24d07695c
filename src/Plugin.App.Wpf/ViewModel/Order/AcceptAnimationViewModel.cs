/*
 * View model for the card shown after an order is accepted. Its CompletedCommand asks the order
 * service to confirm the card's delivery order. The command is disposed along with the card's
 * inherited Disposable.
 */
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Wpf.ViewModel.Order;

public class AcceptAnimationViewModel : BaseCardViewModel
{
    [Reactive] public ReactiveCommand<Unit, Unit> CompletedCommand { get; set; }

    public AcceptAnimationViewModel(IOrderService orderService, EntityPluginViewEvent<IDeliveryOrder> viewEvent) : base(orderService, viewEvent)
    {
        CompletedCommand = ReactiveCommand.CreateFromObservable(() => Observable.StartAsync(async () => OrderService.ConfirmOrder(DeliveryOrder.Id))).DisposeWith(Disposable);
    }
}
