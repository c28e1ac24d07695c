using System.Linq;
using Resto.Front.Api.Data.Orders;
using Xunit;

namespace Plugin.Tests
{
    public class OrderServiceTests
    {
        [Fact]
        public void WithoutLicenceLoadsTwoMatchingOrders()
        {
            using var pos = new PosFixture();
            pos.AddOrder();
            pos.AddOrder(OrderStatus.Bill);
            pos.AddOrder();
            pos.AddOrder(OrderStatus.Closed);
            pos.AddOrder(itemStatus: OrderItemStatus.CookingStarted);

            pos.Orders.Start();

            var loaded = pos.Orders.GetDeliveryOrders();
            Assert.Equal(2, loaded.Count);
            Assert.All(loaded, order => Assert.Contains(order.Id, pos.Pos.Orders.Take(3).Select(o => o.Id)));
        }
    }
}
