/*
 * On construction, the plug-in builds an Autofac container with a Serilog file logger, the POS
 * context objects and its own singleton services. It then starts a dedicated STA thread that runs
 * a WPF Application, and waits until that thread has set up ReactiveUI for its dispatcher. Only
 * after that does it register views in Splat, add the settings button and start the widget and
 * order services. Dispose works back through these steps: first the button, then the container,
 * then the WPF application.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows;
using Autofac;
using LazyCache;
using MessageQueue.RabbitMq;
using Plugin.App.Interfaces;
using Plugin.App.Models;
using Plugin.App.Services;
using Plugin.App.Wpf.Resources.Localization;
using Plugin.App.Wpf.View;
using Plugin.App.Wpf.View.Widget;
using Plugin.App.Wpf.ViewModel;
using Plugin.App.Wpf.ViewModel.Notification;
using Plugin.App.Wpf.ViewModel.Widget;
using Plugin.Sdk.Services;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.Views;
using ReactiveUI;
using ReactiveUI.Wpf;
using Resto.Front.Api;
using Resto.Front.Api.Data.Security;
using Serilog;
using Splat;
using DialogService = Plugin.Sdk.Wpf.Services.DialogService;
using ILogger = Serilog.ILogger;
using ResourceService = Plugin.App.Services.ResourceService;

namespace Plugin.App
{
    /// <summary>The plug-in the POS loads: wires the services and views, starts the UI thread, the licence handshake and the order list.</summary>
    public sealed class MiniCallCenterPlugin : IFrontPlugin
    {
        /// <summary>
        /// Holds every service the plug-in builds; disposing it in Dispose ends their lifetime.
        /// </summary>
        private readonly IContainer _container;
        /// <summary>
        /// Kept only so Dispose can release the settings button registration.
        /// </summary>
        private readonly IDisposable _settingsButton;

        public MiniCallCenterPlugin()
        {
            // The log file is logs/mini-call-center.log under the POS integration's config
            // directory.
            var builder = RegisterServices(new LoggerConfiguration()
                .WriteTo.File(Path.Combine(PluginContext.Integration.ConfigDirectory, "logs", "mini-call-center.log"))
                .CreateLogger());
            RegisterViewModels(builder);
            _container = builder.Build();

            // Blocks until the WPF dispatcher exists and ReactiveUI is registered for it, so
            // Application.Current and the scheduler are ready for the code below.
            StartUiThread();

            // Views are registered as factories, so each lookup creates a new view. The widget
            // view gets its singleton view model here; the other two views are given a view model
            // by the code that shows them.
            Locator.CurrentMutable.Register(() => new StatusPanelView(), typeof(IViewFor<StatusPanelViewModel>));
            Locator.CurrentMutable.Register(() => new WidgetSettingsView(), typeof(IViewFor<WidgetSettingsViewModel>));
            Locator.CurrentMutable.Register(() => new WidgetView { ViewModel = _container.Resolve<WidgetViewModel>() }, typeof(IViewFor<WidgetViewModel>));
            // Splat resolves each of these from the container on first request and returns that
            // same instance afterwards, matching the container's SingleInstance registration.
            Locator.CurrentMutable.RegisterLazySingleton(() => _container.Resolve<StatusPanelViewModel>());
            Locator.CurrentMutable.RegisterLazySingleton(() => _container.Resolve<NotificationManagerViewModel>());

            // Every press resolves IViewService again; it is a singleton, so each press gets the
            // same instance.
            _settingsButton = PluginContext.Integration.AddButton(Setting.ButtonText,
                viewManager => _container.Resolve<IViewService>().ShowConfiguration(viewManager));

            _container.Resolve<IWidgetService>().Start();
            _container.Resolve<IOrderService>().Start();
        }

        /// <summary>
        /// Takes the logger as a parameter so the caller chooses where logs go. It registers the
        /// POS context objects as instances and the plug-in's services as singletons. The builder
        /// is returned unbuilt, so more registrations can be added.
        /// </summary>
        public static ContainerBuilder RegisterServices(ILogger logger)
        {
            var builder = new ContainerBuilder();
            builder.RegisterInstance(logger).As<ILogger>();
            builder.RegisterInstance(PluginContext.Operations).As<IOperationService>();
            builder.RegisterInstance(PluginContext.Notifications).As<Resto.Front.Api.INotificationService>();
            builder.RegisterInstance(PluginContext.Integration).As<IPluginIntegrationService>();
            builder.RegisterInstance(PluginContext.Credentials).As<ICredentials>();
            builder.RegisterType<CachingService>().As<IAppCache>().SingleInstance();
            builder.RegisterType<MessageService>().As<IMessageService>().SingleInstance();
            builder.RegisterType<PluginConfigurationService>().As<BaseConfigurationService<PluginConfiguration>>().SingleInstance();
            builder.RegisterType<OrderService>().As<IOrderService>().SingleInstance();
            builder.RegisterType<CauseService>().As<ICauseService>().SingleInstance();
            builder.RegisterType<NotificationService>().As<Interfaces.INotificationService>().SingleInstance();
            builder.RegisterType<ViewService>().As<IViewService>().SingleInstance();
            builder.RegisterType<WidgetService>().As<IWidgetService>().SingleInstance();
            builder.RegisterType<DialogService>().As<IDialogService>().SingleInstance();
            return builder;
        }

        /// <summary>The view models name WPF types, so they are registered apart from the services.</summary>
        private static void RegisterViewModels(ContainerBuilder builder)
        {
            builder.RegisterType<WidgetViewModel>().SingleInstance();
            builder.RegisterType<StatusPanelViewModel>().SingleInstance();
            builder.RegisterType<NotificationManagerViewModel>().SingleInstance();
            // Not SingleInstance, so each resolve gives a new settings view model.
            builder.RegisterType<WidgetSettingsViewModel>();
        }

        private void StartUiThread()
        {
            // Lets the constructor wait for the UI thread's setup. It is disposed when this method
            // returns, which is after Wait has passed.
            using var started = new ManualResetEventSlim();
            var uiThread = new Thread(() =>
            {
                // OnExplicitShutdown keeps the application alive with no window open until Dispose
                // calls Shutdown.
                var application = new Application { ShutdownMode = ShutdownMode.OnExplicitShutdown };
                // The new ResourceService is not stored, so only the work its constructor does has
                // any effect.
                new ResourceService();
                // AppRouter is a Window, and WPF only creates windows on an STA thread, so it is
                // made here rather than on the POS thread.
                Locator.CurrentMutable.RegisterConstant(new AppRouter());
                WpfRegistrations.Register(Locator.CurrentMutable, application.Dispatcher);
                // Set before Run because Run blocks until shutdown. The waiting constructor
                // continues while the message loop starts.
                started.Set();
                application.Run();
            });
            uiThread.SetApartmentState(ApartmentState.STA);
            // A background thread does not keep the process alive if Shutdown is never reached.
            uiThread.IsBackground = true;
            uiThread.Start();
            started.Wait();
        }

        public void Dispose()
        {
            _settingsButton.Dispose();
            _container.Dispose();
            // Shutdown must run on the UI thread, so it goes through the dispatcher. Invoke waits
            // for it to finish, after which Run returns and the UI thread ends.
            Application.Current.Dispatcher.Invoke(Application.Current.Shutdown);
        }
    }
}
