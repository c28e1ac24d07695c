/*
 * Gives each test a fresh in-memory POS installed for the plug-in, with configuration,
 * notification and order services built over it by hand. Tests add orders through AddOrder, poll
 * for results on other threads with WaitUntil, and read the order service's log from Logged.
 * Dispose stops the order service and clears the licence flag. Parallel runs are turned off for
 * the assembly because RxPluginEventHelper's subjects are static and every fixture shares them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using LazyCache;
using Plugin.App.Models;
using Plugin.App.Services;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.InMemory;
using Serilog;
using Serilog.Events;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Plugin.Tests
{
    /// <summary>The in-memory POS with the plug-in's services over it, wired as the plug-in wires them.</summary>
    public sealed class PosFixture : IDisposable
    {
        /// <summary>
        /// Each fixture gives its POS a new path under the temp folder that no other fixture uses.
        /// </summary>
        public readonly Pos Pos = new Pos(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).Install();
        public readonly PluginConfigurationService Configuration;
        public readonly NotificationService Notifications = new NotificationService();
        public readonly OrderService Orders;
        /// <summary>What the order service logs (the filter keeps the events from any sink).</summary>
        public readonly List<LogEvent> Logged = new List<LogEvent>();

        public PosFixture()
        {
            Configuration = new PluginConfigurationService(Pos, new CachingService(), Serilog.Core.Logger.None);
            // The filter records every event and then returns true, so each event is kept in
            // Logged and excluded before it reaches any sink. The lock is there because the
            // service can log from threads other than the test's.
            Orders = new OrderService(new LoggerConfiguration().Filter.ByExcluding(e => { lock (Logged) Logged.Add(e); return true; }).CreateLogger(), new CachingService(), Pos.Credentials, Pos, Pos, Notifications, Configuration);
        }

        /// <summary>
        /// Each call adds a new product named after the product count, so every order has its own
        /// dish. The order gets one item at 500 × 2, was opened five minutes ago, is due in 55, and
        /// is numbered one past the orders already in the POS. A 1000 payment is added only when a
        /// payment status is given.
        /// </summary>
        public DeliveryOrder AddOrder(OrderStatus status = OrderStatus.New, OrderItemStatus itemStatus = OrderItemStatus.Added,
            PaymentStatus? payment = null, string source = null)
        {
            var product = new Product { Name = "Pizza " + (Pos.Products.Count + 1) };
            Pos.Products.Add(product);
            var order = new DeliveryOrder
            {
                Number = Pos.Orders.Count + 1, Status = status, Source = source,
                OpenTime = DateTime.Now.AddMinutes(-5), DeliveryDate = DateTime.Now.AddMinutes(55)
            };
            order.ItemList.Add(new OrderItem { Product = product, Price = 500, Amount = 2, Status = itemStatus });
            if (payment.HasValue) order.PaymentList.Add(new PaymentItem { Status = payment.Value, Sum = 1000 });
            Pos.AddOrder(order);
            return order;
        }

        /// <summary>
        /// Spins for at most five seconds and fails the test if the condition never holds.
        /// </summary>
        public static void WaitUntil(Func<bool> condition) => Assert.True(SpinWait.SpinUntil(condition, 5000));

        public void Dispose()
        {
            Orders.Dispose();
            // The licence flag is static, so it must be reset here or the next test would start
            // licensed.
            App.Helpers.RxPluginEventHelper.ViewIsOrderChanged.OnNext(false);
        }
    }
}
