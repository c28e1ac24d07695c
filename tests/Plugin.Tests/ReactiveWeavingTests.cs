/*
 * Checks that OrderSum, observed through ReactiveUI's WhenAnyValue, reports a new value only when
 * it actually differs.
 */
using System;
using System.Collections.Generic;
using Plugin.App.Models;
using ReactiveUI;
using Xunit;

namespace Plugin.Tests
{
    public class ReactiveWeavingTests
    {
        [Fact]
        public void ReactivePropertyNotifiesOnlyOnChange()
        {
            var model = new OrderModel();
            var sums = new List<decimal>();
            using var subscription = model.WhenAnyValue(x => x.OrderSum).Subscribe(sums.Add);

            model.OrderSum = 100;
            model.OrderSum = 100;
            model.OrderSum = 250;

            // The leading 0 is the initial value emitted on subscribe, and the second assignment
            // of 100 adds nothing.
            Assert.Equal(new[] { 0m, 100m, 250m }, sums);
        }
    }
}
