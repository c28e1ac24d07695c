// Stand-in for the iikoFront host program: it fills the in-memory POS, starts the licensing server's stand-in,
// loads the plug-in as the POS does (a public IFrontPlugin class with a parameterless constructor from Plugin.dll),
// presses the plug-in's buttons on request and unloads the plug-in on an empty line. The windows need Windows (WPF).
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MessageQueue.RabbitMq;
using Resto.Front.Api;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.InMemory;
using Resto.Front.Api.UI;

namespace Host
{
    public static class Program
    {
        private class ViewManager : IViewManager
        {
        }

        public static void Main()
        {
            var pos = new Pos(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "iikoFront", "MiniCallCenter")).Install();
            pos.CafeSessions.Add(new CafeSession());
            pos.CancelCauses.Add(new CancelCause { Name = "Клиент отказался" });
            pos.CancelCauses.Add(new CancelCause { Name = "Не дозвонились" });
            pos.Products.AddRange(new[] { new Product { Name = "Пицца Маргарита" }, new Product { Name = "Ролл Филадельфия" }, new Product { Name = "Морс", MeasuringUnit = "л" } });
            AddOrder(pos, 101, openedMinutesAgo: 2, dueInMinutes: 58, paid: true);
            AddOrder(pos, 102, openedMinutesAgo: 40, dueInMinutes: 5, paid: false);
            AddOrder(pos, 103, openedMinutesAgo: 70, dueInMinutes: -10, paid: false);
            LicensingServer.Start(new MessageService());

            var pluginType = Assembly.Load("Plugin").GetTypes().Single(type => typeof(IFrontPlugin).IsAssignableFrom(type) && !type.IsAbstract);
            using (var plugin = (IFrontPlugin)Activator.CreateInstance(pluginType))
            {
                while (true)
                {
                    var buttons = pos.Buttons.ToList();
                    for (var i = 0; i < buttons.Count; i++) Console.WriteLine($"{i + 1}: {buttons[i].Key}");
                    Console.WriteLine("Enter a button's number to press it, or an empty line to unload the plug-in.");
                    var line = Console.ReadLine();
                    if (string.IsNullOrEmpty(line)) break;
                    if (int.TryParse(line, out var number) && number >= 1 && number <= buttons.Count) buttons[number - 1].Value(new ViewManager());
                }
            }
        }

        private static void AddOrder(Pos pos, int number, int openedMinutesAgo, int dueInMinutes, bool paid)
        {
            var order = new DeliveryOrder
            {
                Number = number,
                Status = OrderStatus.New,
                OpenTime = DateTime.Now.AddMinutes(-openedMinutesAgo),
                DeliveryDate = DateTime.Now.AddMinutes(dueInMinutes),
                DeliveryZone = "Центр",
                Comment = "Домофон 12"
            };
            foreach (var product in pos.Products)
                order.ItemList.Add(new OrderItem { Product = product, Price = 350, Status = OrderItemStatus.Added });
            if (paid) order.PaymentList.Add(new PaymentItem { Status = PaymentStatus.Processed, Sum = order.ResultSum });
            pos.AddOrder(order);
        }
    }
}
