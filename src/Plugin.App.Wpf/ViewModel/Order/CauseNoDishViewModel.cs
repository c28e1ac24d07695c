/*
 * Card for cancelling because dishes are missing. It lists the order's dishes, and Confirm puts
 * the checked dishes on the stop list, then moves to the cancel card with the cause and the dish
 * names as the comment. Back returns to the cause list.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using ReactiveUI;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Wpf.ViewModel.Order;

public class CauseNoDishViewModel : BaseCardViewModel
{
    public ObservableCollection<OrderDishDto> DishList { get; }

    public ReactiveCommand<Unit, Unit> ConfirmCommand { get; }

    public ReactiveCommand<Unit, Unit> BackCommand { get; }

    public CauseNoDishViewModel(IOrderService orderService, EntityPluginViewEvent<IDeliveryOrder> viewEvent) : base(orderService, viewEvent)
    {
        // If the order has no model, the card gets an empty list instead of null, so the view can
        // still bind to it.
        DishList = OrderService.GetOrderModel(DeliveryOrder.Id)?.DishList ?? new ObservableCollection<OrderDishDto>();

        ConfirmCommand = ReactiveCommand.Create(() =>
        {
            // With "Pizza" and "Mors" checked, the comment becomes "Pizza, Mors". With nothing
            // checked, AddStopList gets an empty list and the comment is an empty string.
            var dishes = DishList.Where(q => q.IsCheckedDish).ToList();
            OrderService.AddStopList(dishes);
            DeliveryOrder.NavigateOrderView(OrderViewState.CancelCard, viewEvent.CancelCause, Height,
                string.Join(", ", dishes.Select(q => q.NameDish)));
        }).DisposeWith(Disposable);

        BackCommand = CreateNavigateCommand(OrderViewState.CauseList);
    }
}
