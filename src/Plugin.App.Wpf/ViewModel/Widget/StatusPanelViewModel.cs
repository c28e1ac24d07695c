/*
 * Keeps three live lists of delivery order statuses (new, overdue, pending) in step with order
 * events from RxPluginEventHelper.ChangeOrderStatusEvent, and exposes their combined size for
 * binding. The constructor takes the UI dispatcher from the registered AppRouter and subscribes to
 * the event stream. Each event is applied on that dispatcher: create adds, update removes then
 * re-adds, and remove deletes by OrderId, after which the total is recomputed. The subscription is
 * held in a CompositeDisposable that Dispose releases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DynamicData.Binding;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Models;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using Splat;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Wpf.Views;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Wpf.ViewModel.Widget
{
    public class StatusPanelViewModel : ReactiveObject, IRoutableViewModel, IDisposable
    {
        /// <summary>
        /// Holds the event subscription so Dispose can end it.
        /// </summary>
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private readonly ILogger _logger;
        /// <summary>
        /// Null when no AppRouter or view is registered; the handler's null-conditional call then
        /// skips every event.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        [Reactive]
        public EntityOrderStatusCollection EntityOrderStatusCollection { get; set; }

        [Reactive]
        public int CountDeliveryOrders { get; set; }

        public string UrlPathSegment => nameof(StatusPanelViewModel);
        public IScreen HostScreen { get; }

        public StatusPanelViewModel(ILogger logger)
        {
            _logger = logger;
            // Captured once here, so a router view registered later is never picked up by this
            // instance.
            _dispatcher = Locator.Current.GetService<AppRouter>()?.ViewModel?.View.Dispatcher;

            // The struct is copied into the property, but its members are references, so Add and
            // Remove below change the same list instances the view binds to.
            EntityOrderStatusCollection = new EntityOrderStatusCollection
            {
                New = new ObservableCollectionExtended<EntityOrderStatus>(),
                Overdue = new ObservableCollectionExtended<EntityOrderStatus>(),
                Pending = new ObservableCollectionExtended<EntityOrderStatus>()
            };

            // Null events are filtered out so the handler can read EventType without a check.
            RxPluginEventHelper.ChangeOrderStatusEvent
                .Where(q => q != null)
                .Subscribe(ChangeOrderStatusHandler)
                .DisposeWith(_disposable);
        }

        private void ChangeOrderStatusHandler(EntityOrderListEvent orderListEvent)
        {
            // Invoke runs synchronously on the UI thread, so the bound lists change only there and
            // the count is current when the call returns.
            _dispatcher?.Invoke(() =>
            {
                if (orderListEvent.EventType == OrderListEventType.Create)
                {
                    AddOrderStatus(orderListEvent.OrderStatusInfo);

                }

                // Remove then add moves an order between lists when its status changes, e.g. order
                // 7 in New updated to Overdue leaves New and lands in Overdue.
                if (orderListEvent.EventType == OrderListEventType.Update)
                {
                    RemoveOrderStatus(orderListEvent.OrderStatusInfo);

                    AddOrderStatus(orderListEvent.OrderStatusInfo);
                }

                if (orderListEvent.EventType == OrderListEventType.Remove)
                {
                    RemoveOrderStatus(orderListEvent.OrderStatusInfo);
                }

                // Recomputed after every event, including an event type that matches none of the
                // branches above.
                CountDeliveryOrders = EntityOrderStatusCollection.New.Count + EntityOrderStatusCollection.Overdue.Count + EntityOrderStatusCollection.Pending.Count;
            });
        }

        /// <summary>
        /// Routes by status to exactly one list; any other status is added nowhere, and no OrderId
        /// check is made, so a second Create for the same order adds it again.
        /// </summary>
        private void AddOrderStatus(EntityOrderStatus orderStatus)
        {
            if (orderStatus.Status == DeliveryOrderStatus.New)
            {
                EntityOrderStatusCollection.New.Add(orderStatus);
            }

            if (orderStatus.Status == DeliveryOrderStatus.Overdue)
            {
                EntityOrderStatusCollection.Overdue.Add(orderStatus);
            }

            if (orderStatus.Status == DeliveryOrderStatus.Pending)
            {
                EntityOrderStatusCollection.Pending.Add(orderStatus);
            }
        }

        /// <summary>
        /// All three lists are searched because the event does not carry the previous status; in
        /// each list only the first entry with a matching OrderId is removed.
        /// </summary>
        private void RemoveOrderStatus(EntityOrderStatus orderStatus)
        {
            if (EntityOrderStatusCollection.New.Any(q => q.OrderId == orderStatus.OrderId))
            {
                EntityOrderStatusCollection.New.Remove(EntityOrderStatusCollection.New.FirstOrDefault(q => q.OrderId == orderStatus.OrderId));
            }

            if (EntityOrderStatusCollection.Overdue.Any(q => q.OrderId == orderStatus.OrderId))
            {
                EntityOrderStatusCollection.Overdue.Remove(EntityOrderStatusCollection.Overdue.FirstOrDefault(q => q.OrderId == orderStatus.OrderId));
            }

            if (EntityOrderStatusCollection.Pending.Any(q => q.OrderId == orderStatus.OrderId))
            {
                EntityOrderStatusCollection.Pending.Remove(EntityOrderStatusCollection.Pending.FirstOrDefault(q => q.OrderId == orderStatus.OrderId));
            }
        }

        public void Dispose()
        {
            _disposable?.Dispose();
        }
    }

    public struct EntityOrderStatusCollection
    {
        [Reactive]
        public ObservableCollectionExtended<EntityOrderStatus> Pending { get; set; }

        [Reactive]
        public ObservableCollectionExtended<EntityOrderStatus> Overdue { get; set; }

        [Reactive]
        public ObservableCollectionExtended<EntityOrderStatus> New { get; set; }
    }
}
