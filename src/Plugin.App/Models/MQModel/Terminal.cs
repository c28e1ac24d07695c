/*
 * Describes a terminal published on the licensing exchange, with its organization and plugin
 * nested inside; Stop resends it with IsStarted set to false.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Terminal
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public bool? IsStarted { get; set; }

        public Organization Organization { get; set; }

        public Plugin Plugin { get; set; }
    }
}
