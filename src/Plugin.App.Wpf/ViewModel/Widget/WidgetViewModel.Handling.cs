/*
 * Switches one order's card in the widget to another view. Each NavigateTo method runs on the UI
 * dispatcher and finds the OrderDto whose OrderId matches the event's order. It then replaces that
 * entry in OrderList with a new OrderDto, which keeps the order and its Id but carries a new State
 * and a newly built view model. ChangedView picks the method for the event's State from
 * _viewHandlers, which the constructor fills, so callers never invoke these methods directly.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using DynamicData;
using DynamicData.Binding;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModel.Notification;
using Plugin.App.Wpf.ViewModel.Order;
using Resto.Front.Api.Data.Orders;
using Splat;

namespace Plugin.App.Wpf.ViewModel.Widget;

public partial class WidgetViewModel
{
    private void NavigateToConfirmCard(EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        // Invoke blocks until the delegate has run on the UI thread, so OrderList, which the view
        // binds to, is only changed there.
        _dispatcher.Invoke(() =>
        {
            try
            {
                // If no entry matches, orderDto is null. Reading orderDto.Order in the initializer
                // then throws a NullReferenceException before Replace runs, the catch below logs
                // it, and the list stays unchanged.
                var orderDto = OrderList.FirstOrDefault(q => q.OrderId == viewEvent.Entity.Id);
                OrderList.Replace(orderDto, new OrderDto
                {
                    State   = OrderViewState.ConfirmCard,
                    Order   = orderDto.Order,
                    OrderId = orderDto.OrderId,
                    OrderVM = new AcceptAnimationViewModel(_orderService, viewEvent)
                });
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, ex.Message);
            }
        });
    }

    private void NavigateToCancelCard(EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        _dispatcher.Invoke(() =>
        {
            try
            {
                var orderDto = OrderList.FirstOrDefault(q => q.OrderId == viewEvent.Entity.Id);
                OrderList.Replace(orderDto, new OrderDto
                {
                    State   = OrderViewState.CancelCard,
                    Order   = orderDto.Order,
                    OrderId = orderDto.OrderId,
                    OrderVM = new CancelAnimationViewModel(_orderService, viewEvent)
                });
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, ex.Message);
            }
        });
    }

    private void NavigateToCauseNoDishView(EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        _dispatcher.Invoke(() =>
        {
            try
            {
                var orderDto = OrderList.FirstOrDefault(q => q.OrderId == viewEvent.Entity.Id);
                OrderList.Replace(orderDto, new OrderDto
                {
                    State   = OrderViewState.NoDishCause,
                    Order   = orderDto.Order,
                    OrderId = orderDto.OrderId,
                    OrderVM = new CauseNoDishViewModel(_orderService, viewEvent)
                });
            }
            catch (NullReferenceException)
            {
                // A missing order is logged with this fixed message instead of the exception.
                _logger?.Error("[D] Changed Order is accept. order busy");
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, ex.Message);
            }
        });
    }

    private void NavigateToCauseListView(EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        _dispatcher.Invoke(() =>
        {
            try
            {
                // Every card not in the plain Order state is sent back to it first, so other cards
                // leave their cause, comment or confirmation views. The ToImmutableList snapshot
                // is needed because NavigateToOrderView replaces items in OrderList, which would
                // break a live enumeration. Example: A is in ConfirmCard, B in Order and C in
                // CauseComment; a CauseList event for B resets A and C to Order, then B becomes
                // CauseList.
                foreach (var orderDto in OrderList.Where(q => q.State != OrderViewState.Order).ToImmutableList())
                    NavigateToOrderView(new EntityPluginViewEvent<IDeliveryOrder>(orderDto.Order,
                                                                                  OrderViewState.Order,
                                                                                  null, viewEvent.Height));
            }
            catch (Exception ex)
            {
                // If one reset throws, the remaining resets are skipped, but the second block
                // below still switches the target card.
                _logger?.Error(ex, ex.Message);
            }

            try
            {
                var orderDto = OrderList.FirstOrDefault(q => q.OrderId == viewEvent.Entity.Id);
                OrderList.Replace(orderDto, new OrderDto
                {
                    State   = OrderViewState.CauseList,
                    Order   = orderDto.Order,
                    OrderId = orderDto.OrderId,
                    OrderVM = new CauseCancelViewModel(_orderService, _causeService, viewEvent)
                });
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, ex.Message);
            }
        });
    }

    private void NavigateToCauseCommentView(EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        _dispatcher.Invoke(() =>
        {
            try
            {
                // As in the other methods, a missing order surfaces here as a
                // NullReferenceException, which the catch below logs.
                var orderDto = OrderList.FirstOrDefault(q => q.OrderId == viewEvent.Entity.Id);
                OrderList.Replace(orderDto, new OrderDto
                {
                    State   = OrderViewState.NoDishCause,
                    Order   = orderDto.Order,
                    OrderId = orderDto.OrderId,
                    OrderVM = new CauseCommentViewModel(_orderService, viewEvent)
                });
            }
            catch (Exception ex)
            {
                _logger?.Error(ex, ex.Message);
            }
        });
    }

    private void NavigateToOrderView(EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        _dispatcher.Invoke(() =>
        {
            // There is no try/catch here, so a missing order's NullReferenceException leaves this
            // method. When it is called from NavigateToCauseListView, that loop's catch handles
            // it.
            var orderDto = OrderList.FirstOrDefault(q => q.OrderId == viewEvent.Entity.Id);
            OrderList.Replace(orderDto, new OrderDto
            {
                State   = OrderViewState.Order,
                Order   = orderDto.Order,
                OrderId = orderDto.OrderId,
                OrderVM = new OrderViewModel(_logger, _orderService, _causeService, viewEvent, _configuration, _dispatcher)
            });
        });
    }

    private void NavigateToInformationView(EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        _dispatcher.Invoke(() =>
        {
            // As in NavigateToOrderView, a missing order throws out of this method to the caller.
            var orderDto = OrderList.FirstOrDefault(q => q.OrderId == viewEvent.Entity.Id);
            OrderList.Replace(orderDto, new OrderDto
            {
                State   = OrderViewState.Information,
                Order   = orderDto.Order,
                OrderId = orderDto.OrderId,
                OrderVM = new DocumentationLinkViewModel(_orderService, viewEvent)
            });
        });
    }

    private void ChangedView(EntityPluginViewEvent<IDeliveryOrder> viewEvent)
    {
        // States with no entry in _viewHandlers are ignored, and the null-conditional call also
        // skips a null handler.
        if (_viewHandlers.ContainsKey(viewEvent.State)) _viewHandlers[viewEvent.State]?.Invoke(viewEvent);
    }
}
