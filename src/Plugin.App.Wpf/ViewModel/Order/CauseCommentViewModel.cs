/*
 * Card for typing a comment for the chosen cancel cause. Confirm moves to the cancel card with
 * that cause and the Comment, and the cancel card hands both to CancelOrder. Back returns to the
 * cause list.
 */
using System.Reactive;
using System.Reactive.Disposables;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.Data.Orders;

namespace Plugin.App.Wpf.ViewModel.Order;

public class CauseCommentViewModel : BaseCardViewModel
{
    /// <summary>
    /// Comment stays null until the user types, and Confirm then passes null as the comment.
    /// </summary>
    [Reactive] public string Comment { get; set; }

    public ReactiveCommand<Unit, Unit> ConfirmCommand { get; }

    public ReactiveCommand<Unit, Unit> BackCommand { get; }

    public CauseCommentViewModel(IOrderService orderService, EntityPluginViewEvent<IDeliveryOrder> viewEvent) : base(orderService, viewEvent)
    {
        ConfirmCommand = ReactiveCommand.Create(() =>
            DeliveryOrder.NavigateOrderView(OrderViewState.CancelCard, viewEvent.CancelCause, Height, Comment)).DisposeWith(Disposable);

        BackCommand = CreateNavigateCommand(OrderViewState.CauseList);
    }
}
