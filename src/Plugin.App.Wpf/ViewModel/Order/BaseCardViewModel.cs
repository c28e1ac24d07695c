/*
 * Base for the order card view models. It keeps the order service, the delivery order and the card
 * height from the view event. Every command a subclass builds goes into one CompositeDisposable,
 * so a single Dispose releases them all.
 */
using System;
using System.Reactive;
using System.Reactive.Disposables;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using ReactiveUI;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Wpf.ViewModel.Order;

public abstract class BaseCardViewModel : ReactiveObject, IDisposable
{
    protected BaseCardViewModel(IOrderService orderService, EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        OrderService  = orderService;
        DeliveryOrder = viewEvent.Entity;
        Height        = viewEvent.Height;
    }

    public IOrderService OrderService { get; }

    public IDeliveryOrder DeliveryOrder { get; }

    public double Height { get; }

    protected CompositeDisposable Disposable { get; } = new();

    protected ReactiveCommand<Unit, Unit> CreateNavigateCommand(OrderViewState state)
        => ReactiveCommand.Create(() => DeliveryOrder.NavigateOrderView(state, null, Height)).DisposeWith(Disposable);

    public void Dispose()
    {
        Disposable.Dispose();
    }
}
