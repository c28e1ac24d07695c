/*
 * The activation message body, and EventHandler treats a null IsActivated the same as false.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Status
    {
        public Guid TerminalId { get; set; }

        public Guid PluginId { get; set; }

        public bool? IsActivated { get; set; }
    }
}
