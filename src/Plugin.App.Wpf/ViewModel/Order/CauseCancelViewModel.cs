/*
 * Card listing the cancel causes. Picking a cause moves the order's card to the state named in
 * that cause's NavigateTo and hands the cause on to that card. Back returns to the order card.
 */
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Disposables;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using ReactiveUI;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Wpf.ViewModel.Order;

public class CauseCancelViewModel : BaseCardViewModel
{
    public List<DeliveryCancelCauseDto> CauseList { get; }

    public ReactiveCommand<DeliveryCancelCauseDto, Unit> SelectCauseCommand { get; }

    public ReactiveCommand<Unit, Unit> BackCommand { get; }

    public CauseCancelViewModel(IOrderService orderService, ICauseService causeService, EntityPluginViewEvent<IDeliveryOrder> viewEvent) : base(orderService, viewEvent)
    {
        // The causes are read once, when the card is built; this class never refreshes CauseList.
        CauseList = causeService.GetCancelCauses();

        SelectCauseCommand = ReactiveCommand.Create<DeliveryCancelCauseDto>(cause =>
            DeliveryOrder.NavigateOrderView(cause.NavigateTo, cause, Height)).DisposeWith(Disposable);

        BackCommand = CreateNavigateCommand(OrderViewState.Order);
    }
}
