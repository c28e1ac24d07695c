/*
 * Describes the organization nested in a Terminal message: its id, display and legal names,
 * addresses, and a tax number held as a long.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Organization
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string LegalName { get; set; }

        public string Address { get; set; }

        public string LegalAddress { get; set; }

        public long TaxNumber { get; set; }

        public string IikoUid { get; set; }
    }
}
