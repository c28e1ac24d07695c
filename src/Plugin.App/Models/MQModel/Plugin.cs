/*
 * Identifies the plugin inside a Terminal message, and CheckStatus reads its Id.
 */
using System;

namespace Plugin.App.Models.MQModel
{
    public class Plugin
    {
        public Guid Id { get; set; }

        public string Name { get; set; }

        public string Version { get; set; }
    }
}
