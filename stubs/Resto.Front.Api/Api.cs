// Stand-in for the iikoFront host API (Resto.Front.Api): only the types and members the plug-in calls.
// The in-memory POS behind them is in Pos.cs.
using System;
using System.Collections.Generic;
using Resto.Front.Api.Data.Assortment;
using Resto.Front.Api.Data.Common;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Data.Organization;
using Resto.Front.Api.Data.Payments;
using Resto.Front.Api.Data.Security;
using Resto.Front.Api.UI;

namespace Resto.Front.Api
{
    /// <summary>
    /// In this stub the services are public settable properties, so whatever assigns them decides
    /// what the plug-in talks to. In iikoFront the host fills PluginContext itself, and plug-ins
    /// only read it.
    /// </summary>
    public static class PluginContext
    {
        public static IOperationService Operations { get; set; }
        public static INotificationService Notifications { get; set; }
        public static IPluginIntegrationService Integration { get; set; }
        public static ICredentials Credentials { get; set; }
    }

    /// <summary>What the host loads: a public class with a parameterless constructor, disposed when the plug-in is unloaded.</summary>
    public interface IFrontPlugin : IDisposable
    {
    }

    public interface IOperationService
    {
        IReadOnlyList<IDeliveryOrder> GetDeliveryOrders();
        IDeliveryOrder GetDeliveryOrderById(Guid orderId);
        IEditSession CreateEditSession();
        void SubmitChanges(IEditSession editSession, ICredentials credentials);
        void PrintOrderItems(IDeliveryOrder order, IEnumerable<IOrderItem> items, ICredentials credentials);
        void AddErrorMessage(string message, string source, TimeSpan? timeout = null);
        IDeliveryCancelCause GetDeliveryCancelCauseById(Guid causeId);
        IReadOnlyList<IDeliveryCancelCause> GetDeliveryCancelCauses();
        IReadOnlyList<IRemovalType> GetActiveRemovalTypes();
        void UnprocessPayment(IDeliveryOrder order, IPaymentItem payment, ICredentials credentials);
        void CancelNewDelivery(IDeliveryOrder order, IDeliveryCancelCause cause, string comment, ICredentials credentials);
        IProduct GetProductById(Guid productId);
        void AddProductToStopList(IProduct product, decimal? amount, ICredentials credentials);
        IReadOnlyList<ICafeSession> GetCafeSessions();
        ITerminal GetHostTerminal();
        IRestaurant GetHostRestaurant();
    }

    public interface INotificationService
    {
        IObservable<EntityChangedEventArgs<IDeliveryOrder>> DeliveryOrderChanged { get; }
    }

    public interface IPluginIntegrationService
    {
        string ConfigDirectory { get; }
        IDisposable AddButton(string caption, Action<IViewManager> callback);
    }

    public interface IEditSession
    {
        void ChangeDeliveryConfirmTime(DateTime confirmTime, IDeliveryOrder order);
        void DeletePrintedOrderItems(string comment, WriteoffOptions writeoffOptions, IDeliveryOrder order, IEnumerable<IOrderItem> items);
    }
}

namespace Resto.Front.Api.UI
{
    public interface IViewManager { }
}

namespace Resto.Front.Api.Exceptions
{
    public class ConstraintViolationException : Exception { public ConstraintViolationException(string message) : base(message) { } }
    public class CannotCancelNotNewDeliveryException : Exception { public CannotCancelNotNewDeliveryException(string message) : base(message) { } }
    public class CannotUseInactiveEntityException : Exception { public CannotUseInactiveEntityException(string message) : base(message) { } }
}

namespace Resto.Front.Api.Data.Security
{
    public interface ICredentials { }
}

namespace Resto.Front.Api.Data.Common
{
    public enum EntityEventType { Created, Updated }

    public class EntityChangedEventArgs<T>
    {
        public EntityChangedEventArgs(T entity, EntityEventType eventType) { Entity = entity; EventType = eventType; }
        public T Entity { get; }
        public EntityEventType EventType { get; }
    }
}

namespace Resto.Front.Api.Data.Assortment
{
    public interface IProduct
    {
        Guid Id { get; }
        string Name { get; }
        string MeasuringUnit { get; }
    }
}

namespace Resto.Front.Api.Data.Payments
{
    public enum PaymentStatus { New, Processed }

    public interface IPaymentItem
    {
        PaymentStatus Status { get; }
        decimal Sum { get; }
    }
}

namespace Resto.Front.Api.Data.Organization
{
    public enum OrderServiceTypes { Common, DeliveryByCourier, DeliveryPickUp }

    public interface ICafeSession { bool IsClosed { get; } }

    public interface ITerminal
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRestaurant
    {
        Guid Id { get; }
        string Name { get; }
        string Address { get; }
    }
}

namespace Resto.Front.Api.Data.Orders
{
    public enum OrderStatus { New, Bill, Closed, Deleted }

    public enum OrderItemStatus { Added, PrintedNotCooking, CookingStarted, CookingCompleted, Served }

    public enum WriteoffType { None, Cafe }

    public interface IDeliveryOrder
    {
        Guid Id { get; }
        int Number { get; }
        OrderStatus Status { get; }
        IReadOnlyList<IOrderItem> Items { get; }
        IReadOnlyList<IPaymentItem> Payments { get; }
        TimeSpan Duration { get; }
        decimal ResultSum { get; }
        string Comment { get; }
        DateTime OpenTime { get; }
        DateTime DeliveryDate { get; }
        bool IsPreorder { get; }
        OrderServiceTypes OrderType { get; }
        string DeliveryZone { get; }
        string Source { get; }
    }

    public interface IOrderItem
    {
        Guid Id { get; }
        IProduct Product { get; }
        decimal Amount { get; }
        decimal Price { get; }
        string Modifications { get; }
        OrderItemStatus Status { get; }
        DateTime? PrintTime { get; }
        bool Deleted { get; }
    }

    public interface IDeliveryCancelCause
    {
        Guid Id { get; }
        string Name { get; }
    }

    public interface IRemovalType
    {
        string Name { get; }
        WriteoffType WriteoffType { get; }
    }

    public class WriteoffOptions
    {
        public IRemovalType RemovalType { get; private set; }
        public bool Writeoff { get; private set; }
        public static WriteoffOptions WithoutWriteoff(IRemovalType removalType) => new WriteoffOptions { RemovalType = removalType };
    }
}
