/*
 * Backs a settings dialog: loads the plugin configuration, copies its values into editable bound
 * properties, and on accept saves a new configuration built from those properties and closes the
 * host view. The constructor subscribes to Settings first, then assigns Settings from the
 * configuration service, which fills the individual properties and rebuilds the QR image.
 * AcceptSettingsCommand runs AcceptSettings, and the dispatcher used to close the window comes
 * from the host screen when it is an AppRouterScreen. Disposal ends the subscription and clears
 * Settings.
 */
using ReactiveUI;
using ReactiveUI.Fody.Helpers;
using Serilog;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Windows.Input;
using System;
using System.Windows.Media;
using Plugin.App.Models;
using Resto.Front.Api.UI;
using Plugin.App.Wpf.Extension;
using Plugin.App.Wpf.Resources.Localization;
using Plugin.Sdk.Wpf.ViewModels;
using Plugin.Sdk.Services;
using System.Reactive.Concurrency;
using System.Windows.Threading;

namespace Plugin.App.Wpf.ViewModel
{
    public class WidgetSettingsViewModel : ReactiveObject, IRoutableViewModel, IDisposable
    {
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private readonly ReactiveCommand<Unit, Unit> _acceptSettingsCommand;
        private readonly BaseConfigurationService<PluginConfiguration> _configurationService;
        private readonly ILogger _logger;
        /// <summary>
        /// Guards Dispose(bool) so teardown runs once even if both Dispose and the finalizer reach
        /// it.
        /// </summary>
        private bool _disposedValue;

        [Reactive]
        public IViewManager ViewManager { get; set; }

        public string UrlPathSegment => nameof(WidgetSettingsViewModel);
        public IScreen HostScreen { get; }

        /// <summary>
        /// Evaluated on each access; null when HostScreen is not an AppRouterScreen.
        /// </summary>
        private Dispatcher Dispatcher => (HostScreen as AppRouterScreen)?.View.Dispatcher;

        public WidgetSettingsViewModel(IScreen screen, ILogger logger, BaseConfigurationService<PluginConfiguration> configurationService, IViewManager viewManager)
        {
            ViewManager = viewManager;
            _logger = logger;
            _configurationService = configurationService;
            HostScreen = screen;

            // Null values, such as Settings' initial null and the one set during disposal, are
            // skipped so the copy never reads from null.
            this.WhenAnyValue(x => x.Settings)
                .Where(x => x != null)
                .Subscribe(model =>
                {
                    MinutesToChangeStatus = model.MinutesToChangeStatus;

                    YandexEatSource = model.YandexEatSource;
                    DeliveryClubSource = model.DeliveryClubSource;
                    OwnDeliverySource = model.OwnDeliverySource;
                    OtherSource = model.OtherSource;
                    IsEnableSoundNotification = model.IsEnableSoundNotification;

                    StepTimeTransferDelivery = model.StepTimeTransferDelivery;
                    StepTimeTransferPreorder = model.StepTimeTransferPreorder;

                    // Rebuilt on every Settings change, but its input is Setting.LinkQrCode rather
                    // than the loaded model.
                    QrCode = Setting.LinkQrCode.GetQrCode(72);
                })
                .DisposeWith(_disposable);

            // Assigning Settings fires the subscription above, which fills the editable properties
            // from the stored configuration.
            Settings = configurationService.Get();

            // The command runs AcceptSettings on each execution; ReactiveCommand reports itself
            // unable to execute while a run is in progress.
            _acceptSettingsCommand = ReactiveCommand.CreateFromObservable(AcceptSettings);
        }

        private IObservable<Unit> AcceptSettings()
        {
            return Observable.StartAsync(async () =>
            {
                // A new object holds only the eight edited values; Settings itself is not
                // reassigned, so it keeps the values loaded at construction.
                _configurationService?.Save(new PluginConfiguration
                {
                    OtherSource = OtherSource,
                    DeliveryClubSource = DeliveryClubSource,
                    OwnDeliverySource = OwnDeliverySource,
                    YandexEatSource = YandexEatSource,

                    IsEnableSoundNotification = IsEnableSoundNotification,
                    MinutesToChangeStatus = MinutesToChangeStatus,

                    StepTimeTransferPreorder = StepTimeTransferPreorder,
                    StepTimeTransferDelivery = StepTimeTransferDelivery,
                });

                // Invoke marshals the close onto the view's dispatcher thread, and runs after the
                // save call above.
                Dispatcher.Invoke(() => (HostScreen as AppRouterScreen)?.View.Close());

            });
        }

        [Reactive]
        public DrawingImage QrCode { get; set; }

        #region Settings

        /// <summary>
        /// Source snapshot; each new non-null value overwrites every editable field below.
        /// </summary>
        [Reactive]
        public PluginConfiguration Settings { get; set; }

        [Reactive]
        public int MinutesToChangeStatus { get; set; }

        [Reactive]
        public int StepTimeTransferDelivery { get; set; }

        [Reactive]
        public int StepTimeTransferPreorder { get; set; }

        [Reactive]
        public string YandexEatSource { get; set; }

        [Reactive]
        public string DeliveryClubSource { get; set; }

        [Reactive]
        public string OwnDeliverySource { get; set; }

        [Reactive]
        public string OtherSource { get; set; }

        [Reactive]
        public bool IsEnableSoundNotification { get; set; }
        #endregion

        public ICommand AcceptSettingsCommand => _acceptSettingsCommand;

        public void Dispose()
        {
            Dispose(true);
            // Finalization is no longer needed once managed teardown has run.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Managed disposables are released only when disposing is true; the finalizer path just
        /// clears Settings and sets the flag.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposedValue)
            {
                if (disposing)
                {
                    _disposable?.Dispose();
                }

                Settings = null;
                _disposedValue = true;
            }
        }

        /// <summary>
        /// Reached only when Dispose was never called, since Dispose suppresses finalization.
        /// </summary>
        ~WidgetSettingsViewModel()
        {
            Dispose(false);
        }
    }
}
