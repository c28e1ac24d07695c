/*
 * Builds the plug-in's Autofac container from MiniCallCenterPlugin.RegisterServices while a
 * PosFixture is alive. It checks that the resolved order, widget and cause services reach that
 * fixture's installed POS through the container.
 */
using Autofac;
using Plugin.App;
using Plugin.App.Interfaces;
using Plugin.App.Services;
using Serilog.Core;
using Xunit;

namespace Plugin.Tests
{
    public class PluginStartTests
    {
        [Fact]
        public void ContainerResolvesTheServicesOverThePos()
        {
            using var pos = new PosFixture();
            pos.AddOrder();
            using var container = MiniCallCenterPlugin.RegisterServices(Logger.None).Build();

            var orders = container.Resolve<IOrderService>();
            orders.Start();

            Assert.Single(orders.GetDeliveryOrders());
            Assert.IsType<WidgetService>(container.Resolve<IWidgetService>());
            Assert.Single(container.Resolve<ICauseService>().GetCancelCauses());
        }
    }
}
