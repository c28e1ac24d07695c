/*
 * Opens the plugin windows: the settings dialog through the dialog service, and the widget window
 * through the Splat view locator on the WPF dispatcher.
 */
using System;
using System.Windows;
using Autofac;
using Plugin.App.Interfaces;
using Plugin.App.Wpf.View.Widget;
using Plugin.App.Wpf.ViewModel;
using Resto.Front.Api.UI;
using Plugin.App.Wpf.ViewModel.Widget;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Helpers;
using Plugin.Sdk.Wpf.Interfaces;
using Serilog;
using Splat;
using ILogger = Serilog.ILogger;

namespace Plugin.App.Services
{
    public class ViewService : IViewService
    {
        private readonly IDialogService _dialogService;

        private readonly ILogger _logger;

        public ViewService(
            IDialogService dialogService,
            ILogger logger
        )
        {
            _dialogService = dialogService;
            _logger = logger;
        }

        /// <summary>
        /// Opens a unique dialog on the primary screen and passes the view manager as an Autofac
        /// named parameter, so "viewManager" must match the view model's constructor parameter
        /// name.
        /// </summary>
        public void ShowConfiguration(IViewManager viewManager)
        {
            _dialogService.ShowDialog<WidgetSettingsViewModel>(ProcessAttachingType.Unique,
                ScreenHelper.GetPrimaryScreen(),
                new NamedParameter("viewManager", viewManager)
            );
        }

        /// <summary>
        /// Queues the work on the UI dispatcher and returns at once. Nothing opens if there is no
        /// current application or the located view is not a Window. Errors, including those raised
        /// while the modal dialog runs, are logged rather than thrown.
        /// </summary>
        public void ShowWidget()
        {
            Application.Current?.Dispatcher.InvokeAsync(async () =>
            {
                try
                {
                    if (Splat.Locator.Current.GetService<ReactiveUI.IViewFor<WidgetViewModel>>() is Window window)
                        window.ShowDialog();
                }
                catch (Exception e)
                {
                    _logger?.Error(e, e.Message);
                }
            });
        }
    }
}
