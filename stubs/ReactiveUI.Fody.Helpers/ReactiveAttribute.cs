// Stand-in for ReactiveUI.Fody's helpers: the attribute that marks a property for the weaver in stubs/ReactiveUI.Fody.
using System;

namespace ReactiveUI.Fody.Helpers
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReactiveAttribute : Attribute
    {
    }
}
