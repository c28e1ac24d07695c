/*
 * Keeps a live cache of delivery orders that are New or Bill and still have items not yet sent to
 * cooking, and lets the UI confirm, cancel or stop-list them. The constructor subscribes to
 * configuration changes, which restart the service, and to the order-view flag, which starts or
 * stops it. Start loads the matching orders through Initialize and then subscribes to front-end
 * delivery-order events, adding created orders and removing those that leave the tracked statuses.
 * Stop clears the cache and those subscriptions. ConfirmOrder and CancelOrder look the order up in
 * the cache, act on it through the front API, and remove it from the cache when they succeed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData;
using LazyCache;
using Plugin.App.Enums;
using Plugin.App.Extension;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Wpf.Extension;
using Plugin.App.Wpf.Resources.Localization;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Serilog;
using ICredentials = Resto.Front.Api.Data.Security.ICredentials;
using INotificationService = Resto.Front.Api.INotificationService;
using IOperationService = Resto.Front.Api.IOperationService;

namespace Plugin.App.Services
{
    public class OrderService : IOrderService, IDisposable
    {
        private readonly ILogger _logger;

        private readonly IOperationService _operationService;
        private readonly INotificationService _notificationService;
        private readonly Interfaces.INotificationService _notificationPluginService;
        private readonly ICredentials _credentials;
        private readonly IAppCache _cache;

        /// <summary>
        /// Latest configuration; each non-null Changed value replaces it, and GetOrderModel passes
        /// it to CastToOrderWidget.
        /// </summary>
        private PluginConfiguration? _configuration;

        /// <summary>
        /// Subscriptions that live as long as the service; only Dispose releases them.
        /// </summary>
        private readonly CompositeDisposable _disposable = new();

        /// <summary>
        /// Event subscriptions made by Start; Stop clears them, disposing each, so a later Start
        /// can subscribe again without duplicate handlers.
        /// </summary>
        private readonly CompositeDisposable _subscriptions = new();

        /// <summary>
        /// Keeps Start from subscribing twice; Stop resets it.
        /// </summary>
        private bool ServiceIsStarted { get; set; }

        /// <summary>
        /// Tracked orders keyed by Id, so AddOrUpdate on an order already present replaces it
        /// rather than adding a second copy.
        /// </summary>
        private readonly SourceCache<IDeliveryOrder, Guid> _orderList = new(order => order.Id);

        private readonly SourceCache<OrderDto, Guid> _orderDtoList = new(order => order.OrderId);

        /// <summary>
        /// An order is tracked only while its status is one of these.
        /// </summary>
        private readonly List<OrderStatus> _orderStatus = new()
        {
            OrderStatus.New, OrderStatus.Bill
        };

        /// <summary>
        /// Item statuses before cooking. Initialize keeps orders with at least one such item, while
        /// the removal feed drops an order once any item has a status outside this set.
        /// </summary>
        private readonly List<OrderItemStatus> _itemStatus = new()
        {
            OrderItemStatus.Added, OrderItemStatus.PrintedNotCooking
        };

        public OrderService(
            ILogger logger,
            IAppCache cache,
            ICredentials credentials,
            IOperationService operationService,
            INotificationService notificationService,
            Interfaces.INotificationService notificationPluginService,
            BaseConfigurationService<PluginConfiguration> configurationService
        )
        {
            _logger = logger;

            _operationService = operationService;
            _notificationPluginService = notificationPluginService;
            _notificationService = notificationService;
            _credentials = credentials;

            _configuration = configurationService.Get();

            _cache = cache;

            // Null configurations are ignored; each real one replaces _configuration and restarts
            // the service, which clears and reloads the cache.
            configurationService.Changed
                .Where(q => q != null)
                .Subscribe(conf =>
                {
                    _configuration = conf; 
                    Restart();
                })
                .DisposeWith(_disposable);

            // Repeated equal values are ignored, so Start or Stop runs only on a real change: the
            // sequence true, true, false runs Start once and then Stop once.
            RxPluginEventHelper.ViewIsOrderChanged
                .Subscribe(x =>
                {
                    if (x == NavigateToOrderChanged) return;
                    NavigateToOrderChanged = x;

                    if (x)
                    {
                        Start();
                    }
                    else
                    {
                        Stop();
                    }
                });
        }

        /// <summary>
        /// Each subscriber gets the current contents and then every later change.
        /// </summary>
        public IObservable<IChangeSet<IDeliveryOrder, Guid>> OrderListConnect()
        {
            return _orderList.Connect();
        }
        public IObservable<IChangeSet<OrderDto, Guid>> OrderDtoListConnect()
        {
            return _orderDtoList.Connect();
        }

        /// <summary>
        /// Returns a copy, so later cache changes do not affect the returned list.
        /// </summary>
        public List<IDeliveryOrder> GetDeliveryOrders()
        {
            return _orderList.Items.ToList();
        }

        /// <summary>
        /// Stop runs first because it resets ServiceIsStarted; otherwise Start's guard would skip
        /// subscribing again.
        /// </summary>
        private void Restart()
        {
            Stop();
            Start();
        }

        /// <summary>
        /// Mirrors the last ViewIsOrderChanged value. Actions that need the dish list check it and
        /// open the information view when it is false.
        /// </summary>
        private bool NavigateToOrderChanged;

        /// <summary>
        /// Loads orders that are New or Bill and have at least one pre-cooking item. When a value
        /// is given it only logs and loads nothing. Returns the view flag, which Start uses to
        /// decide whether to subscribe.
        /// </summary>
        private bool Initialize(int? value = null)
        {
            var d = _operationService.GetDeliveryOrders()
                .Where(q =>
                    _orderStatus.Contains(q.Status) &&
                    q.Items.Any(i => _itemStatus.Contains(i.Status)));

            if (!value.HasValue)
            {
                // While the view is hidden only the first two matching orders are cached; with the
                // view shown every match is loaded.
                d = NavigateToOrderChanged ? d : d.Take(2);

                _orderList.AddOrUpdate(d);

                _logger?.Information("Initialize {0} delivery orders", _orderList.Count);
            }

            _logger?.Information($@"[D] Navigate to OrderChangedView. Order number - {_orderList.Count}");

            return NavigateToOrderChanged;
        }

        public void Start()
        {
            // Initialize runs before the guard, so orders load even when the view is hidden;
            // subscriptions are made only when the view is shown and the service is not already
            // started.
            if (!Initialize() || ServiceIsStarted) return;

            // Adds orders from creation events whose status is New or Bill; item statuses are not
            // checked on this path.
            _notificationService.DeliveryOrderChanged
                .Where(eventArgs => eventArgs.EventType.Equals(EntityEventType.Created) &&
                                    _orderStatus.Contains(eventArgs.Entity.Status))
                .Subscribe(ChangedDeliveryOrder)
                .DisposeWith(_subscriptions);

            _logger?.Information("Subscribe {0}", nameof(ChangedDeliveryOrder));

            // Removes an order once its status leaves New/Bill or any of its items has moved past
            // the pre-cooking statuses.
            _notificationService.DeliveryOrderChanged
                .Where(eventArgs =>
                    !_orderStatus.Contains(eventArgs.Entity.Status) ||
                    eventArgs.Entity.Items.Any(i => !_itemStatus.Contains(i.Status)))
                .Subscribe(DeletedDeliveryOrder)
                .DisposeWith(_subscriptions);

            _logger?.Information("Subscribe {0}", nameof(DeletedDeliveryOrder));

            ServiceIsStarted = true;
        }

        private void ChangedDeliveryOrder(EntityChangedEventArgs<IDeliveryOrder> eventArgs)
        {
            _orderList.AddOrUpdate(eventArgs.Entity);
        }

        private void DeletedDeliveryOrder(EntityChangedEventArgs<IDeliveryOrder> eventArgs)
        {
            _orderList.RemoveKey(eventArgs.Entity.Id);
        }

        /// <summary>
        /// Clear disposes the event subscriptions but leaves the group usable for the next Start,
        /// which Dispose would not.
        /// </summary>
        public void Stop()
        {
            _orderList.Clear();
            _subscriptions.Clear();
            ServiceIsStarted = false;
        }

        /// <summary>
        /// Throws if the order is not cached. With the view hidden it only opens the information
        /// view. Otherwise it sets the confirm time to now, submits that, prints the cooking items
        /// and drops the order from the cache. A failure is logged and rethrown, and the order
        /// stays cached.
        /// </summary>
        public void ConfirmOrder(Guid orderId)
        {
            var orderWidget = _orderList.Items.FirstOrDefault(q =>
                                  q.Id.Equals(orderId)) ??
                              throw new ArgumentNullException(nameof(orderId),
                                  $@"Could not find order [id: {orderId}] from widget list");

            if (!NavigateToOrderChanged)
            {
                RxPluginEventHelper.NavigateOrderView(orderWidget, OrderViewState.Information);

                _logger.Information("[D] Not loading dish list");

                return;
            }

            try
            {
                // Reads the order from the front API by id; the edit session works on that entity,
                // not the cached one.
                var deliveryOrder = PluginContext.Operations.GetDeliveryOrderById(orderId) ??
                                    throw new ArgumentNullException(nameof(orderId), $@"Could not find order #{orderId}");

                var editSession = PluginContext.Operations.CreateEditSession();
                editSession.ChangeDeliveryConfirmTime(DateTime.Now, deliveryOrder);

                PluginContext.Operations.SubmitChanges(editSession, _credentials);

                // Printing comes after the submit, so if the submit throws nothing is printed.
                PluginContext.Operations.PrintOrderItems(deliveryOrder, deliveryOrder.GetOrderCookingItems(),
                    _credentials);

                _orderList.Remove(orderWidget);
            }
            catch (Exception e)
            {
                _logger?.Warning(e, "Failed while sending order to kitchen : {ExMessage}", e.Message);
                throw;
            }
        }

        /// <summary>
        /// Throws if the order is not cached; with the view hidden it opens the information view
        /// instead. With every cash session closed it only shows an error. Otherwise
        /// Observable.Start runs the cancellation on a background scheduler, so its failures are
        /// handled inside and never reach the caller.
        /// </summary>
        public void CancelOrder(Guid cancelCauseId, Guid orderId, string comment)
        {
            var order = _orderList.Items.FirstOrDefault(q =>
                            q.Id.Equals(orderId)) ??
                        throw new ArgumentNullException(nameof(orderId), $@"Could not find order [id: {orderId}] from widget list");

            if (!NavigateToOrderChanged)
            {
                RxPluginEventHelper.NavigateOrderView(order, OrderViewState.Information);

                _logger.Information("[D] Not loading dish list");

                return;
            }

            if (PluginContext.Operations.IsAllCafeSessionsClosed())
            {
                PluginContext.Operations.AddErrorMessage(
                    "Не удалось отменить заказ. Необходимо открыть кассовую смену", "MiniCallCenter",
                    TimeSpan.FromMinutes(2));
            }
            else
            {
                Observable.Start(() =>
                {
                    try
                    {
                        IDeliveryOrder toCancelOrder = PluginContext.Operations.GetDeliveryOrderById(orderId) ??
                                            throw new ArgumentNullException(nameof(toCancelOrder),
                                                $@"Failed to get order #{order.Number}");

                        var cancelCause = PluginContext.Operations.GetDeliveryCancelCauseById(cancelCauseId) ??
                                          throw new ArgumentException(
                                              $@"Failed to get cancellation reason for order #{order.Number}", "cause");

                        // A null comment is replaced here, before the item deletion and cancel
                        // calls use it.
                        comment ??= "unknown cause comment";

                        // Items that were printed and not deleted are removed first, without
                        // write-off, before the order is cancelled.
                        var printedOrderItems = toCancelOrder.Items.Where(q =>
                            q.PrintTime != null && !q.Deleted).ToList();

                        if (printedOrderItems.Count > 0)
                        {
                            var editSession = PluginContext.Operations.CreateEditSession();
                            // Takes the last active removal type that has no write-off. Last
                            // throws when there is none, and the general catch below handles that.
                            var removalType = PluginContext.Operations.GetActiveRemovalTypes().Last(rt =>
                                rt.WriteoffType == WriteoffType.None);

                            editSession.DeletePrintedOrderItems(comment,
                                WriteoffOptions.WithoutWriteoff(removalType),
                                toCancelOrder, printedOrderItems);

                            PluginContext.Operations.SubmitChanges(editSession, _credentials);
                            // Re-reads the order after the submit so the payment and cancel steps
                            // act on the updated entity.
                            toCancelOrder = PluginContext.Operations.GetDeliveryOrderById(orderId);
                        }

                        // Processed payments are unprocessed one by one before the cancellation.
                        foreach (var payment in toCancelOrder.Payments.Where(q =>
                                     q.Status.Equals(PaymentStatus.Processed)))
                        {
                            _operationService.UnprocessPayment(toCancelOrder, payment, _credentials);
                        }

                        _operationService.CancelNewDelivery(toCancelOrder, cancelCause, comment, _credentials);


                        _logger?.Information(
                            "order {OrderNumber} is cancel, cause: {Name}, detail: {CancelCauseComment}",
                            order.Number,
                            cancelCause.Name,
                            comment
                        );

                        // Reached only when every step succeeds; after any caught exception the
                        // order stays in the cache.
                        _orderList.Remove(order);
                    }
                    catch (ConstraintViolationException exception)
                    {
                        _logger?.Error(exception, "Error canceling order {Order}", order.Number);
                    }
                    catch (CannotCancelNotNewDeliveryException exception)
                    {
                        _logger?.Error(exception, "Error canceling order {Order}", order.Number);
                    }
                    catch (CannotUseInactiveEntityException)
                    {
                        RxPluginEventHelper.NavigateOrderView(order, OrderViewState.Information);
                    }
                    catch (ArgumentNullException e)
                    {
                        _logger?.Error(e.Message);
                    }
                    catch (Exception e)
                    {
                        PluginContext.Operations.AddErrorMessage($@"Error canceling order: {order.Number}",
                            "iiko-Mini-Call-Center");
                        _logger?.Error(e, "Error canceling order: {ExMessage}", e.Message);
                    }
                });
            }
        }

        /// <summary>
        /// Each position is handled on its own: a failure is logged and reported as a warning, and
        /// the loop moves on to the next position.
        /// </summary>
        public void AddStopList(List<OrderDishDto> positionToStopList)
        {
            foreach (var position in positionToStopList)
            {
                try
                {
                    var product = _operationService.GetProductById(position.ProductId);

                    _operationService.AddProductToStopList(product, null, _credentials);

                    _notificationPluginService.SendNotification(
                        Notification.SuccessTitleAddedProductToStopList,
                        string.Format(Notification.SuccessMessageAddedProductToStopList, position.NameDish),
                        NotificationLevel.Information
                    );
                }
                catch (Exception e)
                {
                    _logger?.Error(e, ExceptionMessage.AddProductToStopList, e.Message);

                    _notificationPluginService.SendNotification(
                        Notification.FailTitleAddedProductToStopList,
                        string.Format(Notification.FailMessageAddedProductToStopList, position.NameDish),
                        NotificationLevel.Warning
                    );
                }
            }
        }

        
        /// <summary>
        /// Returns null when the view is hidden or the order is not cached; otherwise it builds the
        /// model with the current configuration.
        /// </summary>
        public OrderModel? GetOrderModel(Guid orderId)
        {
            if (!NavigateToOrderChanged)
                return null;
            var orders = _orderList.Items;
            if (orders == null)
                return null;
            
            var order = orders.FirstOrDefault(q => q.Id.Equals(orderId));
            if (order == null)
                return null;

            return order.CastToOrderWidget(_configuration);
        }

        /// <summary>
        /// Clears the cache and disposes both subscription groups.
        /// </summary>
        public void Dispose()
        {
            _orderList.Clear();
            _subscriptions.Dispose();
            _disposable?.Dispose();
        }
    }
}
