/*
 * Drives one delivery-order card. It builds an OrderModel from the order, copies the model's
 * fields into reactive properties on the dispatcher, and exposes commands that shift a
 * delivery-time transfer and move the card to the cancel, cause-list or confirm states through
 * RxPluginEventHelper. A ten-second timer counts Duration down, recomputes the status and
 * broadcasts each change. A watcher on Status stops that timer once the order turns Overdue.
 * Initialize must run after Model is assigned, and its subscriptions are tied to the base
 * Disposable.
 */
using System;
using System.Collections.ObjectModel;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using System.Windows.Threading;
using Newtonsoft.Json;
using Plugin.App.Enums;
using Plugin.App.Helpers;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Wpf.Extension;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Wpf.ViewModel.Order;

public class OrderViewModel : BaseCardViewModel
{
    private readonly PluginConfiguration _configuration;

    private readonly ILogger _logger;

    private readonly Dispatcher _dispatcher;
    private readonly ICauseService _causeService;

    /// <summary>
    /// Gates RemoveTimeTransferCommand. The subject has no initial value, so Remove stays disabled
    /// until Add first emits true. Remove emits false when the transfer reaches exactly zero.
    /// </summary>
    private readonly ISubject<Boolean> _canExecute = new Subject<bool>();

    public OrderViewModel(
        ILogger logger,
        IOrderService orderService,
        ICauseService causeService,
        EntityPluginViewEvent<IDeliveryOrder> viewEvent,
        PluginConfiguration configuration,
        Dispatcher dispatcher) : base(orderService, viewEvent)
    {
        // Assigned before Initialize, which reads every displayed value from Model.
        Model = DeliveryOrder.CastToOrderWidget(configuration);
        _configuration = configuration;
        _logger = logger;
        _dispatcher = dispatcher;
        _causeService = causeService;
        Initialize();
    }

    #region Property

    /// <summary>
    /// Held so the Overdue watcher can stop the countdown before the view model is disposed.
    /// </summary>
    [Reactive] private IDisposable? _durationTimer { get; set; }
    [Reactive] public OrderModel Model { get; set; }

    [Reactive] public DeliveryOrderStatus Status { get; set; }

    [Reactive] public decimal OrderSum { get; set; }

    [Reactive] public bool IsPaymentOrder { get; set; }

    [Reactive] public OrderServiceTypes DeliveryType { get; set; }
    [Reactive] public Uri? DeliverySource { get; set; }

    [Reactive] public bool IsOwnDelivery { get; set; }

    [Reactive] public DateTime CreateTimeOrder { get; set; }

    [Reactive] public string? DeliveryZone { get; set; }

    [Reactive] public string? Comment { get; set; }

    [Reactive] public int OrderNumber { get; set; }

    [Reactive] public TimeSpan Duration { get; set; }

    [Reactive] public int StepTimeTransfer { get; set; }
    [Reactive] public Guid OrderId { get; set; }

    [Reactive] public ObservableCollection<OrderDishDto> DishList { get; set; }

    [Reactive] public TimeSpan TimeTransfer { get; set; }
    [Reactive] public DateTime ExpectedDeliverTime { get; set; }

    #endregion

    #region Command

    [Reactive] public ReactiveCommand<Unit, Unit> NavigateToCauseCancelCommand { get; set; }

    [Reactive] public ReactiveCommand<Unit, Unit> AddTimeTransferCommand { get; set; }

    [Reactive] public ReactiveCommand<Unit, Unit> RemoveTimeTransferCommand { get; set; }

    [Reactive] public ReactiveCommand<Unit, Unit> ConfirmOrderCommand { get; set; }

    #endregion

    private void Initialize()
    {
        NavigateToCauseCancelCommand =
            ReactiveCommand.CreateFromObservable(NavigateToCauseCancel).DisposeWith(Disposable);

        AddTimeTransferCommand = ReactiveCommand.Create(() =>
        {
            TimeTransfer = TimeTransfer.ChangeTimeTransfer(StepTimeTransfer);
            _canExecute.OnNext(true);
        });
        
        RemoveTimeTransferCommand = ReactiveCommand.Create(() =>
        {
            TimeTransfer = TimeTransfer.ChangeTimeTransfer(-StepTimeTransfer);
            if (TimeTransfer == TimeSpan.Zero) _canExecute.OnNext(false);
        }, _canExecute);

        // With a nonzero transfer, the confirm becomes a cancel that carries the new delivery
        // time. With no transfer, it simply opens the confirm card.
        ConfirmOrderCommand = ReactiveCommand.CreateFromObservable(() =>
        Observable.StartAsync(async () =>
        {
            if (TimeTransfer != TimeSpan.Zero)
            {
                var cancelCause = _causeService.GetCancelCause(String.Empty);
                // For a virtual cause, the card is first switched to the Information state before
                // the cancel card is opened.
                if (cancelCause.IsVirtual)
                    RxPluginEventHelper.NavigateOrderView(DeliveryOrder, OrderViewState.Information, null, Height);
                // The parameter is JSON holding the shifted time. For example, an expected time of
                // 18:00 plus a 00:15 transfer gives time 18:15. A virtual cause prefixes the JSON
                // with "Transfer ".
                var causeParameter = cancelCause.IsVirtual ? $"Transfer {JsonConvert.SerializeObject(new {time = ExpectedDeliverTime.Add(TimeTransfer)})}" : JsonConvert.SerializeObject(new {time = ExpectedDeliverTime.Add(TimeTransfer)});
                RxPluginEventHelper.NavigateOrderView(DeliveryOrder, OrderViewState.CancelCard, cancelCause,
                    Height, causeParameter);
            }
            else
            {
                RxPluginEventHelper.NavigateOrderView(DeliveryOrder, OrderViewState.ConfirmCard, null, Height);
            }
        }));

        // Dispatcher.Invoke is synchronous, so these values, Status included, are set before the
        // Overdue check below reads Status.
        _dispatcher?.Invoke(() =>
        {
            Comment = this.Model.Comment;
            CreateTimeOrder = this.Model.CreateTimeOrder;
            DeliverySource = this.Model.DeliverySource;
            DeliveryType = this.Model.DeliveryType;
            DeliveryZone = this.Model.DeliveryZone;
            DishList = this.Model.DishList;
            Duration = this.Model.Duration;
            ExpectedDeliverTime = this.Model.ExpectedDeliverTime;
            OrderId = this.Model.OrderId;
            OrderNumber = this.Model.OrderNumber;
            OrderSum = this.Model.OrderSum;
            IsPaymentOrder = this.Model.IsPaymentOrder;
            StepTimeTransfer = this.Model.StepTimeTransfer;
            Status = this.Model.Status;
            TimeTransfer = this.Model.TimeTransfer;
            IsOwnDelivery = this.Model.IsOwnDelivery;
            // Announces the initial status so the order list reflects it at once.
            RxPluginEventHelper.ChangeOrderStatus(DeliveryOrder.Id, OrderListEventType.Update, Status);
        });

        if (Status != DeliveryOrderStatus.Overdue)
        {
            // Interval ticks off the UI thread, so each tick marshals to the dispatcher. Duration
            // drops by 10 s per tick and clamps at zero: 25 s becomes 15 s, then 5 s, then 0
            // instead of -5 s.
            _durationTimer = Observable.Interval(TimeSpan.FromSeconds(10))
                    .Subscribe((_) =>
                    {
                        // Once Duration is zero, further ticks do nothing.
                        if (Duration != TimeSpan.Zero)
                        {
                            _dispatcher?.Invoke(() =>
                            {
                                var date = DateTime.Now;
                                var newDuration = Duration.Add(TimeSpan.FromSeconds(-10));
                                Duration = (newDuration.Ticks > 0) ? newDuration : TimeSpan.Zero;
                                // The model is kept in step so ChangeOrderStatus works from the
                                // reduced duration.
                                this.Model.Duration = (newDuration.Ticks > 0) ? newDuration : TimeSpan.Zero;
                                // Reaching zero forces Overdue. Otherwise the model derives the
                                // status from MinutesToChangeStatus and the current time.
                                var newStatus = Duration == TimeSpan.Zero
                                    ? DeliveryOrderStatus.Overdue
                                    : this.Model.ChangeOrderStatus(_configuration.MinutesToChangeStatus, date).Status;
                                
                                // Only real changes are broadcast, so the list gets one Update per
                                // transition.
                                if (Status != newStatus)
                                {
                                    Status = newStatus;
                                    RxPluginEventHelper.ChangeOrderStatus(DeliveryOrder.Id, OrderListEventType.Update,
                                        Status);
                                }
                            });
                        }
                    }).DisposeWith(Disposable);

            // Stops the countdown on the first Overdue status. The timer is also in Disposable, so
            // it ends with the view model in any case.
            this.WhenAnyValue(x => x.Status)
                .Where(q => q == DeliveryOrderStatus.Overdue)
                .Subscribe((status) =>
                {
                    _durationTimer?.Dispose();
                })
                .DisposeWith(Disposable);
        }
    }

    /// <summary>
    /// Opens the cause list for cancelling. The lambda awaits nothing, so the observable completes
    /// right after the navigation call.
    /// </summary>
    private IObservable<Unit> NavigateToCauseCancel()
        => Observable.StartAsync(async () =>
        {
            RxPluginEventHelper.NavigateOrderView(DeliveryOrder, OrderViewState.CauseList, null, Height);
        });

    private bool CanCancel(string paymentStatus)
    {
        return false;
    }
}
