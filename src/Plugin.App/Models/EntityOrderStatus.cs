/*
 * Identifies an order by id, with a status left null when none is given.
 */
using System;
using Plugin.App.Enums;

namespace Plugin.App.Models
{
    public class EntityOrderStatus
    {
        public Guid OrderId { get; set; }

        public DeliveryOrderStatus? Status { get; set; }
    }
}
