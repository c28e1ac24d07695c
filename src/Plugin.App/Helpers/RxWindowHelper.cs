/*
 * Holds one shared plain Subject of bool, so subscribers see only the values pushed after they
 * subscribe.
 */
using System.Reactive.Subjects;

namespace Plugin.App.Helpers
{
    public static class RxWindowHelper
    {
        public static readonly ISubject<bool> WidgetOpenStatus = new Subject<bool>();
    }
}
