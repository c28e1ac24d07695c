/*
 * The reply body that CheckStatus sends, naming the terminal and plugin and stamping the local
 * send time.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Ping
    {
        public Guid TerminalId { get; set; }
        public Guid PluginId { get; set; }
        public DateTimeOffset TimeMsg { get; set; }
    }
}
