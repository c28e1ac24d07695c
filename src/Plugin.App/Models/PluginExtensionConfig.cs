/*
 * Holds a single string setting that has no default, so it stays null until assigned.
 */
namespace Plugin.App.Models
{
    public class PluginExtensionConfig
    {
        public string IikoWebServer { get; set; }
    }
}
