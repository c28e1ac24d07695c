#pragma warning disable CS1591

using System.Reactive.Disposables;
using ReactiveUI;

namespace Plugin.App.Wpf.View {
    
    
    /// <summary>
    /// WidgetSettingsView
    /// </summary>
    public class WidgetSettingsView : System.Windows.Controls.UserControl, ReactiveUI.IViewFor<Plugin.App.Wpf.ViewModel.WidgetSettingsViewModel>, ReactiveUI.IViewFor, ReactiveUI.IActivatableView, System.Windows.Markup.IComponentConnector {
        
        
        /// <summary>
        /// Identifies the <see cref="ViewModel"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register("ViewModel", typeof(Plugin.App.Wpf.ViewModel.WidgetSettingsViewModel), typeof(WidgetSettingsView));
        
        #line 27 "..\..\..\View\WidgetSettingsView.xaml"
        internal WidgetSettingsView SettingsView;
        
        #line default
        #line hidden
        
        
        #line 44 "..\..\..\View\WidgetSettingsView.xaml"
        internal Plugin.Sdk.Wpf.Controls.TouchInputWithDescription MinutesToChangeStatus;
        
        #line default
        #line hidden
        
        
        #line 73 "..\..\..\View\WidgetSettingsView.xaml"
        internal Plugin.Sdk.Wpf.Controls.TouchInputWithDescription YandexSourceTextBox;
        
        #line default
        #line hidden
        
        
        #line 102 "..\..\..\View\WidgetSettingsView.xaml"
        internal Plugin.Sdk.Wpf.Controls.TouchInputWithDescription DeliveryClubSourceTextBox;
        
        #line default
        #line hidden
        
        
        #line 131 "..\..\..\View\WidgetSettingsView.xaml"
        internal Plugin.Sdk.Wpf.Controls.TouchInputWithDescription OwnDeliverySource;
        
        #line default
        #line hidden
        
        
        #line 174 "..\..\..\View\WidgetSettingsView.xaml"
        internal Plugin.Sdk.Wpf.Controls.TouchInputWithDescription OtherSource;
        
        #line default
        #line hidden
        
        
        #line 201 "..\..\..\View\WidgetSettingsView.xaml"
        internal Plugin.Sdk.Wpf.Controls.TouchInputWithDescription StepTimeTransferPreorder;
        
        #line default
        #line hidden
        
        
        #line 217 "..\..\..\View\WidgetSettingsView.xaml"
        internal Plugin.Sdk.Wpf.Controls.TouchInputWithDescription StepTimeTransferDelivery;
        
        #line default
        #line hidden
        
        
        #line 239 "..\..\..\View\WidgetSettingsView.xaml"
        internal System.Windows.Controls.CheckBox IsEnableSoundNotificationCheckBox;
        
        #line default
        #line hidden
        
        
        #line 352 "..\..\..\View\WidgetSettingsView.xaml"
        internal System.Windows.Controls.Button AcceptSettingsButton;
        
        #line default
        #line hidden
        
        
        #line 369 "..\..\..\View\WidgetSettingsView.xaml"
        internal System.Windows.Controls.Image QrCode;
        
        #line default
        #line hidden

        private bool _contentLoaded;

        /// <summary>
        /// WidgetSettingsView
        /// </summary>
        public WidgetSettingsView() {
            InitializeComponent();
            this.WhenActivated(dispose => {
                this.WhenAnyValue(x => x.ViewModel).BindTo(this, x => x.DataContext).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.IsEnableSoundNotification, v => v.IsEnableSoundNotificationCheckBox.IsChecked).DisposeWith(dispose);
                this.OneWayBind(ViewModel, vm => vm.QrCode, v => v.QrCode.Source).DisposeWith(dispose);
                this.BindCommand(ViewModel, vm => vm.AcceptSettingsCommand, v => v.AcceptSettingsButton).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.ViewManager, v => v.YandexSourceTextBox.ViewManager).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.ViewManager, v => v.DeliveryClubSourceTextBox.ViewManager).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.ViewManager, v => v.OwnDeliverySource.ViewManager).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.ViewManager, v => v.OtherSource.ViewManager).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.ViewManager, v => v.MinutesToChangeStatus.ViewManager).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.ViewManager, v => v.StepTimeTransferDelivery.ViewManager).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.ViewManager, v => v.StepTimeTransferPreorder.ViewManager).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.YandexEatSource, v => v.YandexSourceTextBox.Text).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.DeliveryClubSource, v => v.DeliveryClubSourceTextBox.Text).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.OwnDeliverySource, v => v.OwnDeliverySource.Text).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.OtherSource, v => v.OtherSource.Text).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.MinutesToChangeStatus, v => v.MinutesToChangeStatus.Text).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.StepTimeTransferDelivery, v => v.StepTimeTransferDelivery.Text).DisposeWith(dispose);
                this.Bind(ViewModel, vm => vm.StepTimeTransferPreorder, v => v.StepTimeTransferPreorder.Text).DisposeWith(dispose);
            });
        }
        
        object ReactiveUI.IViewFor.ViewModel {
            get {
                return ViewModel;
            }
            set {
                ViewModel = ((Plugin.App.Wpf.ViewModel.WidgetSettingsViewModel)(value));
            }
        }
        
        public Plugin.App.Wpf.ViewModel.WidgetSettingsViewModel ViewModel {
            get {
                return ((Plugin.App.Wpf.ViewModel.WidgetSettingsViewModel)(this.GetValue(ViewModelProperty)));
            }
            set {
                this.SetValue(ViewModelProperty, value);
            }
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Plugin;component/app/wpf/view/widgetsettingsview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\View\WidgetSettingsView.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            this.SettingsView = ((WidgetSettingsView)(target));
            return;
            case 2:
            this.MinutesToChangeStatus = ((Plugin.Sdk.Wpf.Controls.TouchInputWithDescription)(target));
            return;
            case 3:
            this.YandexSourceTextBox = ((Plugin.Sdk.Wpf.Controls.TouchInputWithDescription)(target));
            return;
            case 4:
            this.DeliveryClubSourceTextBox = ((Plugin.Sdk.Wpf.Controls.TouchInputWithDescription)(target));
            return;
            case 5:
            this.OwnDeliverySource = ((Plugin.Sdk.Wpf.Controls.TouchInputWithDescription)(target));
            return;
            case 6:
            this.OtherSource = ((Plugin.Sdk.Wpf.Controls.TouchInputWithDescription)(target));
            return;
            case 7:
            this.StepTimeTransferPreorder = ((Plugin.Sdk.Wpf.Controls.TouchInputWithDescription)(target));
            return;
            case 8:
            this.StepTimeTransferDelivery = ((Plugin.Sdk.Wpf.Controls.TouchInputWithDescription)(target));
            return;
            case 9:
            this.IsEnableSoundNotificationCheckBox = ((System.Windows.Controls.CheckBox)(target));
            return;
            case 10:
            this.AcceptSettingsButton = ((System.Windows.Controls.Button)(target));
            return;
            case 11:
            this.QrCode = ((System.Windows.Controls.Image)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore CS1591
