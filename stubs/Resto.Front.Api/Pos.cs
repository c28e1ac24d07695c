// Stand-in for the iikoFront POS itself: an in-memory terminal behind the host API of Api.cs.
// Its changes follow the POS's rules and each change of an order is raised on DeliveryOrderChanged.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.Exceptions;
using Resto.Front.Api.UI;

namespace Resto.Front.Api.InMemory
{
    public class DeliveryOrder : IDeliveryOrder
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public int Number { get; set; }
        public OrderStatus Status { get; set; }
        public List<OrderItem> ItemList { get; } = new List<OrderItem>();
        public List<PaymentItem> PaymentList { get; } = new List<PaymentItem>();
        public IReadOnlyList<IOrderItem> Items => ItemList;
        public IReadOnlyList<IPaymentItem> Payments => PaymentList;
        public TimeSpan Duration => DeliveryDate - OpenTime;
        public decimal ResultSum => ItemList.Where(i => !i.Deleted).Sum(i => i.Price * i.Amount);
        public string Comment { get; set; }
        public DateTime OpenTime { get; set; } = DateTime.Now;
        public DateTime DeliveryDate { get; set; }
        public bool IsPreorder { get; set; }
        public OrderServiceTypes OrderType { get; set; } = OrderServiceTypes.DeliveryByCourier;
        public string DeliveryZone { get; set; }
        public string Source { get; set; }
        public DateTime? ConfirmTime { get; set; }
        public IDeliveryCancelCause CancelCause { get; set; }
        public string CancelComment { get; set; }
    }

    public class OrderItem : IOrderItem
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public IProduct Product { get; set; }
        public decimal Amount { get; set; } = 1;
        public decimal Price { get; set; }
        public string Modifications { get; set; }
        public OrderItemStatus Status { get; set; }
        public DateTime? PrintTime { get; set; }
        public bool Deleted { get; set; }
    }

    public class PaymentItem : IPaymentItem
    {
        public PaymentStatus Status { get; set; }
        public decimal Sum { get; set; }
    }

    public class Product : IProduct
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string MeasuringUnit { get; set; } = "pcs";
    }

    public class CancelCause : IDeliveryCancelCause
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
    }

    public class RemovalType : IRemovalType
    {
        public string Name { get; set; }
        public WriteoffType WriteoffType { get; set; }
    }

    public class CafeSession : ICafeSession
    {
        public bool IsClosed { get; set; }
    }

    public class Terminal : ITerminal
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
    }

    public class Restaurant : IRestaurant
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public string Address { get; set; }
    }

    public class Credentials : ICredentials { }

    public class EditSession : IEditSession
    {
        internal readonly List<(Guid OrderId, Action<DeliveryOrder> Change)> Changes = new List<(Guid, Action<DeliveryOrder>)>();

        public void ChangeDeliveryConfirmTime(DateTime confirmTime, IDeliveryOrder order) =>
            Changes.Add((order.Id, o => o.ConfirmTime = confirmTime));

        public void DeletePrintedOrderItems(string comment, WriteoffOptions writeoffOptions, IDeliveryOrder order, IEnumerable<IOrderItem> items)
        {
            var ids = items.Select(i => i.Id).ToList();
            Changes.Add((order.Id, o => o.ItemList.Where(i => ids.Contains(i.Id) && i.PrintTime != null).ToList().ForEach(i => i.Deleted = true)));
        }
    }

    public class Pos : IOperationService, INotificationService, IPluginIntegrationService
    {
        private readonly Subject<EntityChangedEventArgs<IDeliveryOrder>> _deliveryOrderChanged = new Subject<EntityChangedEventArgs<IDeliveryOrder>>();

        public List<DeliveryOrder> Orders { get; } = new List<DeliveryOrder>();
        public List<CancelCause> CancelCauses { get; } = new List<CancelCause>();
        public List<Product> Products { get; } = new List<Product>();
        public List<RemovalType> RemovalTypes { get; } = new List<RemovalType> { new RemovalType { Name = "Without writeoff", WriteoffType = WriteoffType.None } };
        public List<CafeSession> CafeSessions { get; } = new List<CafeSession>();
        public HashSet<Guid> StopList { get; } = new HashSet<Guid>();
        public List<string> ErrorMessages { get; } = new List<string>();
        public Dictionary<string, Action<IViewManager>> Buttons { get; } = new Dictionary<string, Action<IViewManager>>();
        public Terminal Terminal { get; } = new Terminal { Name = "Front 1" };
        public Restaurant Restaurant { get; } = new Restaurant { Name = "Cafe", Address = "Main street 1" };
        public ICredentials Credentials { get; } = new Credentials();
        public string ConfigDirectory { get; set; }

        public Pos(string configDirectory) => ConfigDirectory = configDirectory;

        /// <summary>Makes this POS the one the plug-in sees through PluginContext.</summary>
        public Pos Install()
        {
            PluginContext.Operations = this;
            PluginContext.Notifications = this;
            PluginContext.Integration = this;
            PluginContext.Credentials = Credentials;
            return this;
        }

        public void AddOrder(DeliveryOrder order)
        {
            lock (Orders) Orders.Add(order);
            _deliveryOrderChanged.OnNext(new EntityChangedEventArgs<IDeliveryOrder>(order, EntityEventType.Created));
        }

        public void Change(Guid orderId, Action<DeliveryOrder> change)
        {
            DeliveryOrder order;
            lock (Orders)
            {
                order = Orders.First(o => o.Id == orderId);
                change(order);
            }
            _deliveryOrderChanged.OnNext(new EntityChangedEventArgs<IDeliveryOrder>(order, EntityEventType.Updated));
        }

        public IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged => _deliveryOrderChanged;

        public IReadOnlyList<IDeliveryOrder> GetDeliveryOrders()
        {
            lock (Orders) return Orders.ToList();
        }

        public IDeliveryOrder GetDeliveryOrderById(Guid orderId)
        {
            lock (Orders) return Orders.FirstOrDefault(o => o.Id == orderId);
        }

        public IEditSession CreateEditSession() => new EditSession();

        public void SubmitChanges(IEditSession editSession, ICredentials credentials)
        {
            foreach (var (orderId, change) in ((EditSession)editSession).Changes)
                Change(orderId, change);
        }

        /// <summary>
        /// Nothing is printed: matching items only get PrintTime set to now and the status
        /// CookingStarted, whereas iikoFront sends them to the kitchen.
        /// </summary>
        public void PrintOrderItems(IDeliveryOrder order, IEnumerable<IOrderItem> items, ICredentials credentials)
        {
            var ids = items.Select(i => i.Id).ToList();
            Change(order.Id, o => o.ItemList.Where(i => ids.Contains(i.Id)).ToList().ForEach(i =>
            {
                i.PrintTime = DateTime.Now;
                i.Status = OrderItemStatus.CookingStarted;
            }));
        }

        /// <summary>
        /// The message is only added to ErrorMessages, and source and timeout are ignored, whereas
        /// iikoFront shows it to the user on the terminal.
        /// </summary>
        public void AddErrorMessage(string message, string source, TimeSpan? timeout = null)
        {
            lock (ErrorMessages) ErrorMessages.Add(message);
        }

        public IDeliveryCancelCause GetDeliveryCancelCauseById(Guid causeId) => CancelCauses.FirstOrDefault(c => c.Id == causeId);

        public IReadOnlyList<IDeliveryCancelCause> GetDeliveryCancelCauses() => CancelCauses;

        public IReadOnlyList<IRemovalType> GetActiveRemovalTypes() => RemovalTypes;

        public void UnprocessPayment(IDeliveryOrder order, IPaymentItem payment, ICredentials credentials) =>
            Change(order.Id, o => ((PaymentItem)payment).Status = PaymentStatus.New);

        public void CancelNewDelivery(IDeliveryOrder order, IDeliveryCancelCause cause, string comment, ICredentials credentials) =>
            Change(order.Id, o =>
            {
                if (o.Status != OrderStatus.New && o.Status != OrderStatus.Bill)
                    throw new CannotCancelNotNewDeliveryException($"Order #{o.Number} is not a new delivery");
                if (o.PaymentList.Any(p => p.Status == PaymentStatus.Processed) || o.ItemList.Any(i => i.PrintTime != null && !i.Deleted))
                    throw new ConstraintViolationException($"Order #{o.Number} has processed payments or printed items");
                o.Status = OrderStatus.Deleted;
                o.CancelCause = cause;
                o.CancelComment = comment;
            });

        public IProduct GetProductById(Guid productId) => Products.FirstOrDefault(p => p.Id == productId);

        public void AddProductToStopList(IProduct product, decimal? amount, ICredentials credentials)
        {
            if (product == null) throw new ArgumentNullException(nameof(product));
            if (!StopList.Add(product.Id)) throw new ConstraintViolationException($"{product.Name} is already on the stop list");
        }

        public IReadOnlyList<ICafeSession> GetCafeSessions() => CafeSessions;

        public ITerminal GetHostTerminal() => Terminal;

        public IRestaurant GetHostRestaurant() => Restaurant;

        /// <summary>
        /// The callback is only kept under its caption and never shown, whereas iikoFront adds a
        /// button to its plug-in menu.
        /// </summary>
        public IDisposable AddButton(string caption, Action<IViewManager> callback)
        {
            Buttons[caption] = callback;
            return Disposable.Create(() => Buttons.Remove(caption));
        }
    }
}
