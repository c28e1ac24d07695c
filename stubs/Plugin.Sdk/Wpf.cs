// Stand-in for the maker's SDK (assembly Plugin.Sdk.V8.Wpf): its WPF pieces the plug-in uses -
// the router window on the UI thread, screens, the dialog service, the touch input control and the theme loader.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Autofac;
using Autofac.Core;
using Plugin.Sdk.Wpf.Enums;
using Plugin.Sdk.Wpf.Interfaces;
using Plugin.Sdk.Wpf.ViewModels;
using ReactiveUI;
using Resto.Front.Api.UI;
using Splat;

namespace Plugin.Sdk.Wpf.ViewModels
{
    public class AppRouterScreen : ReactiveObject, IScreen
    {
        public RoutingState Router { get; } = new RoutingState();

        public Window View { get; set; }
    }
}

namespace Plugin.Sdk.Wpf.Views
{
    /// <summary>The plug-in's hidden main window: its screen gives the view models the UI thread's dispatcher.</summary>
    public class AppRouter : Window, IViewFor<AppRouterScreen>
    {
        public AppRouter() => ViewModel = new AppRouterScreen { View = this };

        public AppRouterScreen ViewModel { get; set; }

        object IViewFor.ViewModel { get => ViewModel; set => ViewModel = (AppRouterScreen)value; }
    }
}

namespace Plugin.Sdk.Wpf.Enums
{
    public enum ProcessAttachingType { Unique }
}

namespace Plugin.Sdk.Wpf.Helpers
{
    public static class ScreenHelper
    {
        /// <summary>A new screen on the primary display; the dialog that is shown on it becomes its View.</summary>
        public static IScreen GetPrimaryScreen() => new AppRouterScreen();
    }
}

namespace Plugin.Sdk.Wpf.Interfaces
{
    public interface IDialogService
    {
        void ShowDialog<TViewModel>(ProcessAttachingType attachingType, IScreen screen, params Parameter[] parameters) where TViewModel : class;
    }
}

namespace Plugin.Sdk.Wpf.Services
{
    public class DialogService : IDialogService
    {
        private readonly ILifetimeScope _scope;
        private readonly HashSet<Type> _shown = new HashSet<Type>();

        public DialogService(ILifetimeScope scope) => _scope = scope;

        public void ShowDialog<TViewModel>(ProcessAttachingType attachingType, IScreen screen, params Parameter[] parameters) where TViewModel : class
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                if (attachingType == ProcessAttachingType.Unique && !_shown.Add(typeof(TViewModel))) return;
                try
                {
                    var viewModel = _scope.Resolve<TViewModel>(parameters.Append(TypedParameter.From(screen)));
                    var view = Locator.Current.GetService<IViewFor<TViewModel>>();
                    view.ViewModel = viewModel;
                    var window = new Window { Content = view, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
                    if (screen is AppRouterScreen routerScreen) routerScreen.View = window;
                    window.ShowDialog();
                    (viewModel as IDisposable)?.Dispose();
                }
                finally
                {
                    _shown.Remove(typeof(TViewModel));
                }
            });
        }
    }

    public abstract class ResourceService
    {
        protected abstract string DarkThemeUri { get; }

        protected abstract string LightThemeUri { get; }

        protected abstract bool IsDarkTheme { get; }

        public void Load() => Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary
        {
            Source = new Uri(IsDarkTheme ? DarkThemeUri : LightThemeUri, UriKind.Relative)
        });
    }
}

namespace Plugin.Sdk.Wpf.Controls
{
    /// <summary>A text input for the touch screen; the POS's view manager is kept for its on-screen keyboard.</summary>
    public class TouchInputWithDescription : UserControl
    {
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(nameof(Text), typeof(string),
            typeof(TouchInputWithDescription), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public static readonly DependencyProperty ViewManagerProperty = DependencyProperty.Register(nameof(ViewManager), typeof(IViewManager),
            typeof(TouchInputWithDescription));

        public TouchInputWithDescription()
        {
            var textBox = new TextBox { MinWidth = 160 };
            textBox.SetBinding(TextBox.TextProperty, new Binding(nameof(Text)) { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            Content = textBox;
        }

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        public IViewManager ViewManager { get => (IViewManager)GetValue(ViewManagerProperty); set => SetValue(ViewManagerProperty, value); }
    }
}
