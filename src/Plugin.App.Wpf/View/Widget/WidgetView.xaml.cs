/*
 * Code-behind of the widget window for ReactiveUI. The ViewModel dependency property's change
 * callback copies each new view model into DataContext, so the XAML bindings follow it.
 */
using System.Windows;
using Plugin.App.Wpf.ViewModel.Widget;
using ReactiveUI;

namespace Plugin.App.Wpf.View.Widget
{
    public partial class WidgetView : Window, IViewFor<WidgetViewModel>
    {
        public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register(nameof(ViewModel), typeof(WidgetViewModel), typeof(WidgetView),
            new PropertyMetadata(null, (view, args) => ((WidgetView)view).DataContext = args.NewValue));

        public WidgetView()
        {
            InitializeComponent();
        }

        public WidgetViewModel ViewModel
        {
            get => (WidgetViewModel)GetValue(ViewModelProperty);
            set => SetValue(ViewModelProperty, value);
        }

        object IViewFor.ViewModel
        {
            get => ViewModel;
            // ReactiveUI sets the view model through this untyped member; any object other than a
            // WidgetViewModel or null throws InvalidCastException.
            set => ViewModel = (WidgetViewModel)value;
        }
    }
}
