/*
 * Main widget view model that holds the list of delivery-order cards. The constructor subscribes
 * to the order service's change stream, sorted by Duration, and keeps OrderList in step with it.
 * An added order gets a new OrderDto in Order state. A removed one has its card view model
 * disposed and its entry dropped, and both changes are announced through RxPluginEventHelper.
 * Navigation events from RxPluginEventHelper.ChangeOrderView go to ChangedView, which swaps one
 * card's view model; every subscription is added to _disposable and ended by Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Threading;
using DynamicData;
using DynamicData.Binding;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Wpf.ViewModel.Notification;
using Plugin.App.Wpf.ViewModel.Order;
using Plugin.Sdk.Services;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.Data.Orders;
using Serilog;
using Splat;

namespace Plugin.App.Wpf.ViewModel.Widget;

public partial class WidgetViewModel : ReactiveObject, IRoutableViewModel, IDisposable
{
    private readonly CompositeDisposable                 _disposable;
    private readonly Resto.Front.Api.IOperationService   _operationService;
    private readonly ICauseService                       _causeService;
    /// <summary>
    /// Not readonly because it is replaced whenever the configuration service reports a new
    /// non-null value. Each new OrderViewModel receives the value current at its creation.
    /// </summary>
    private          PluginConfiguration                 _configuration;
    private readonly IOrderService                       _orderService;
    private readonly Serilog.ILogger                     _logger;
    private readonly Dictionary<OrderViewState, ChangeViewHandler> _viewHandlers;
    private readonly Dispatcher                          _dispatcher;
    [Reactive] public ObservableCollectionExtended<OrderDto> OrderList                { get; set; }
    [Reactive] public object                                  ViewHost                 { get; set; }
    [Reactive] public object                                  NotificationHost         { get; set; }
    [Reactive] public bool                                    WidgetIsVisibility       { get; set; }
    [Reactive] public int                                     CountOrder               { get; set; }
    [Reactive] public ReactiveCommand<Unit, Unit>             PanelButtonCommand       { get; set; }
    public            string                                  UrlPathSegment => nameof(WidgetViewModel);
    public            IScreen                                 HostScreen               { get; }

    public WidgetViewModel(Serilog.ILogger logger, Resto.Front.Api.IOperationService operationService, IOrderService orderService, ICauseService causeService, BaseConfigurationService<PluginConfiguration> configurationService)
    {
        _disposable = new CompositeDisposable();
        OrderList   = new ObservableCollectionExtended<OrderDto>();

        var appRouter = Locator.Current.GetService<Sdk.Wpf.Views.AppRouter>();
        // Taken from the app router's view so that card changes run on that view's UI thread. It
        // is null when the router or its view model cannot be resolved.
        _dispatcher     = appRouter?.ViewModel?.View.Dispatcher;
        _logger        = logger;
        _orderService   = orderService;
        _operationService    = operationService;
        _causeService = causeService;
        _configuration       = configurationService.Get();
        configurationService.Changed.Where(q => q != null).Subscribe(config => _configuration = config).DisposeWith(_disposable);

        // Maps each view state to the method that builds its card; ChangedView looks up states
        // here.
        _viewHandlers = new Dictionary<OrderViewState, ChangeViewHandler>
        {
            { OrderViewState.Information, NavigateToInformationView },
            { OrderViewState.Order, NavigateToOrderView },
            { OrderViewState.CauseComment, NavigateToCauseCommentView },
            { OrderViewState.CauseList, NavigateToCauseListView },
            { OrderViewState.NoDishCause, NavigateToCauseNoDishView },
            { OrderViewState.CancelCard, NavigateToCancelCard },
            { OrderViewState.ConfirmCard, NavigateToConfirmCard }
        };

        ViewHost         = Locator.Current.GetService<StatusPanelViewModel>();
        NotificationHost = Locator.Current.GetService<NotificationManagerViewModel>();

        // The sort puts the shortest Duration first, and 100 is the reset threshold for a batch of
        // changes. Only Add and Remove are handled below, so a later change in Duration does not
        // move an existing card in OrderList.
        _orderService.OrderListConnect().Sort(SortExpressionComparer<IDeliveryOrder>.Ascending(t => t.Duration)            , SortOptimisations.ComparesImmutableValuesOnly, 100).ObserveOnDispatcher().ForEachChange(changedValue =>
        {
            if (changedValue.Reason == ChangeReason.Add)
            {
                // The sort's place for the order; a reset (a batch over the threshold) gives none, and it goes last.
                OrderList.Insert(changedValue.CurrentIndex < 0 ? OrderList.Count : changedValue.CurrentIndex, new OrderDto
                {
                    Order   = changedValue.Current,
                    OrderId = changedValue.Current.Id,
                    State   = OrderViewState.Order,
                    OrderVM = new OrderViewModel(_logger, _orderService, _causeService, new EntityPluginViewEvent<IDeliveryOrder>(changedValue.Current, OrderViewState.Order), _configuration, _dispatcher)
                });
                RxPluginEventHelper.ChangeOrderStatus(changedValue.Current.Id, OrderListEventType.Add);
            }
            else if (changedValue.Reason == ChangeReason.Remove)
            {
                // Matched by comparing the change's key with OrderId.
                var orderDto = OrderList.FirstOrDefault(q => q.OrderId == changedValue.Key);

                // Card view models such as AcceptAnimationViewModel hold disposables, so they are
                // disposed before their entry leaves the list.
                if (orderDto.OrderVM is BaseCardViewModel baseCardViewModel)
                {
                    baseCardViewModel.Dispose();
                }

                OrderList.Remove(orderDto);
                RxPluginEventHelper.ChangeOrderStatus(changedValue.Current.Id, OrderListEventType.Remove);
            }
        }).DisposeMany().Subscribe().DisposeWith(_disposable);

        // Each run of the panel button's command flips WidgetIsVisibility.
        PanelButtonCommand = ReactiveCommand.CreateFromObservable(() => Observable.StartAsync(async () => { WidgetIsVisibility = !WidgetIsVisibility; })).DisposeWith(_disposable);

        // Keeps CountOrder equal to the number of cards after every insert and removal.
        this.WhenAnyValue(x => x.OrderList.Count).BindTo(this, x => x.CountOrder).DisposeWith(_disposable);

        // Navigation requests from any sender arrive here and are routed by state through
        // ChangedView.
        RxPluginEventHelper.ChangeOrderView.Subscribe(ChangedView).DisposeWith(_disposable);
    }

    public void Dispose()
    {
        // Ends every subscription made in the constructor, so no further order changes,
        // configuration updates or navigation events reach this instance.
        _disposable?.Dispose();
    }

    /// <summary>
    /// Signature shared by all the NavigateTo methods, so they can be stored in _viewHandlers.
    /// </summary>
    private delegate void ChangeViewHandler(EntityPluginViewEvent<IDeliveryOrder> viewEvent);
}
