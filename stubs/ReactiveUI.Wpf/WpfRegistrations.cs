// Stand-in for ReactiveUI.Wpf: what this plug-in's WPF views need of it - view activation on Loaded / Unloaded,
// change notification of dependency properties for two-way bindings, and the UI dispatcher as RxApp.MainThreadScheduler.
using System;
using System.ComponentModel;
using Expression = System.Linq.Expressions.Expression;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;
using Splat;

namespace ReactiveUI.Wpf
{
    public class ActivationForViewFetcher : IActivationForViewFetcher
    {
        public int GetAffinityForView(Type view) => typeof(FrameworkElement).IsAssignableFrom(view) ? 10 : 0;

        public IObservable<bool> GetActivationForView(IActivatableView view)
        {
            var element = (FrameworkElement)view;
            var loaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => element.Loaded += h, h => element.Loaded -= h);
            var unloaded = Observable.FromEventPattern<RoutedEventHandler, RoutedEventArgs>(h => element.Unloaded += h, h => element.Unloaded -= h);
            // Activation here follows Loaded and Unloaded alone. ReactiveUI's WPF fetcher also
            // watches IsHitTestVisible, so a loaded view that is not hit-test visible counts as
            // active only in this stub.
            return loaded.Select(_ => true).Merge(unloaded.Select(_ => false)).StartWith(element.IsLoaded).DistinctUntilChanged();
        }
    }

    public class DependencyObjectObservableForProperty : ICreatesObservableForProperty
    {
        public int GetAffinityForObject(Type type, string propertyName, bool beforeChanged = false) =>
            !beforeChanged && FindProperty(type, propertyName) != null ? 4 : 0;

        public IObservable<IObservedChange<object, object?>> GetNotificationForProperty(object sender, Expression expression, string propertyName,
            bool beforeChanged = false, bool suppressWarnings = false)
        {
            var descriptor = DependencyPropertyDescriptor.FromProperty(FindProperty(sender.GetType(), propertyName), sender.GetType());
            return Observable.Create<IObservedChange<object, object?>>(observer =>
            {
                EventHandler handler = (_, _) => observer.OnNext(new ObservedChange<object, object?>(sender, expression, default));
                descriptor.AddValueChanged(sender, handler);
                return () => descriptor.RemoveValueChanged(sender, handler);
            });
        }

        private static DependencyProperty? FindProperty(Type type, string propertyName) => typeof(DependencyObject).IsAssignableFrom(type)
            ? type.GetField(propertyName + "Property", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)?.GetValue(null) as DependencyProperty
            : null;
    }

    /// <summary>Called by the plug-in once its UI thread runs (ReactiveUI itself would look for a class named Registrations).</summary>
    public static class WpfRegistrations
    {
        public static void Register(IMutableDependencyResolver resolver, Dispatcher dispatcher)
        {
            resolver.RegisterConstant<IActivationForViewFetcher>(new ActivationForViewFetcher());
            resolver.RegisterConstant<ICreatesObservableForProperty>(new DependencyObjectObservableForProperty());
            RxApp.MainThreadScheduler = new DispatcherScheduler(dispatcher);
        }
    }
}
