/*
 * Exposes the notification service's live notification list to a WPF view as a bindable
 * collection. The constructor connects to the service's change stream, moves each change onto the
 * UI thread and mirrors it into NotificationList. The subscription is held in a
 * CompositeDisposable, which Dispose releases.
 */
using System;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Plugin.App.Interfaces;
using Plugin.App.Models.Notification;
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Splat;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Wpf.ViewModel.Notification;

public class NotificationManagerViewModel : ReactiveObject, IRoutableViewModel, IEnableLogger, IDisposable
{
    private readonly ILogger _logger;

    private readonly INotificationService _notificationService;
    private readonly CompositeDisposable _disposable = new();

    public string? UrlPathSegment => nameof(NotificationManagerViewModel);
    public IScreen? HostScreen { get; }
    [Reactive] public ObservableCollectionExtended<NotificationDto>? NotificationList { get; set; }

    public NotificationManagerViewModel(ILogger logger, INotificationService notificationService)
    {
        this.NotificationList = new ObservableCollectionExtended<NotificationDto>();
        _logger = logger;
        _notificationService = notificationService;
        // ObserveOn comes before Bind because the bound collection raises change notifications
        // that WPF bindings expect on the main thread.
        _notificationService.NotificationListConnect()
            .ObserveOn(RxApp.MainThreadScheduler)
            .Bind(this.NotificationList)
            .Subscribe()
            .DisposeWith(_disposable);
    }

    public void Dispose()
    {
        _disposable?.Dispose();
    }
}
