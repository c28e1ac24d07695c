#pragma warning disable CS1591

using System.Reactive.Disposables;
using ReactiveUI;

namespace Plugin.App.Wpf.View.Widget {
    
    
    /// <summary>
    /// StatusPanelView
    /// </summary>
    public class StatusPanelView : System.Windows.Controls.UserControl, ReactiveUI.IViewFor<Plugin.App.Wpf.ViewModel.Widget.StatusPanelViewModel>, ReactiveUI.IViewFor, ReactiveUI.IActivatableView, System.Windows.Markup.IComponentConnector {
        
        
        /// <summary>
        /// Identifies the <see cref="ViewModel"/> dependency property.
        /// </summary>
        public static readonly System.Windows.DependencyProperty ViewModelProperty = System.Windows.DependencyProperty.Register("ViewModel", typeof(Plugin.App.Wpf.ViewModel.Widget.StatusPanelViewModel), typeof(StatusPanelView));
        
        #line 20 "..\..\..\..\View\Widget\StatusPanelView.xaml"
        internal System.Windows.Controls.TextBlock DeliveryOrderCount;
        
        #line default
        #line hidden
        
        
        #line 32 "..\..\..\..\View\Widget\StatusPanelView.xaml"
        internal System.Windows.Controls.TextBlock NewOrdersCount;
        
        #line default
        #line hidden
        
        
        #line 44 "..\..\..\..\View\Widget\StatusPanelView.xaml"
        internal System.Windows.Controls.TextBlock OverdueOrdersCount;
        
        #line default
        #line hidden
        
        
        #line 56 "..\..\..\..\View\Widget\StatusPanelView.xaml"
        internal System.Windows.Controls.TextBlock PendingOrdersCount;
        
        #line default
        #line hidden

        private bool _contentLoaded;

        /// <summary>
        /// StatusPanelView
        /// </summary>
        public StatusPanelView() {
            InitializeComponent();
            this.WhenActivated(d => {
                this.OneWayBind(ViewModel, vm => vm.CountDeliveryOrders, v => v.DeliveryOrderCount.Text).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.EntityOrderStatusCollection.New.Count, v => v.NewOrdersCount.Text).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.EntityOrderStatusCollection.Overdue.Count, v => v.OverdueOrdersCount.Text).DisposeWith(d);
                this.OneWayBind(ViewModel, vm => vm.EntityOrderStatusCollection.Pending.Count, v => v.PendingOrdersCount.Text).DisposeWith(d);
            });
        }
        
        public Plugin.App.Wpf.ViewModel.Widget.StatusPanelViewModel ViewModel {
            get {
                return ((Plugin.App.Wpf.ViewModel.Widget.StatusPanelViewModel)(this.GetValue(ViewModelProperty)));
            }
            set {
                this.SetValue(ViewModelProperty, value);
            }
        }
        
        object ReactiveUI.IViewFor.ViewModel {
            get {
                return ViewModel;
            }
            set {
                ViewModel = ((Plugin.App.Wpf.ViewModel.Widget.StatusPanelViewModel)(value));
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
            System.Uri resourceLocater = new System.Uri("/Plugin;component/app/wpf/view/widget/statuspanelview.xaml", System.UriKind.Relative);
            
            #line 1 "..\..\..\..\View\Widget\StatusPanelView.xaml"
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
            this.DeliveryOrderCount = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 2:
            this.NewOrdersCount = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 3:
            this.OverdueOrdersCount = ((System.Windows.Controls.TextBlock)(target));
            return;
            case 4:
            this.PendingOrdersCount = ((System.Windows.Controls.TextBlock)(target));
            return;
            }
            this._contentLoaded = true;
        }
    }
}

#pragma warning restore CS1591
