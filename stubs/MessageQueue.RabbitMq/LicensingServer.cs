// Stand-in for the maker's licensing server on the far side of the queue. It always refuses:
// a terminal that announces itself started is answered with a status that is not activated.
using System.Text;
using Newtonsoft.Json.Linq;

namespace MessageQueue.RabbitMq
{
    public static class LicensingServer
    {
        public const string Exchange = "Licensing";

        public static void Start(IMessageService messageService) =>
            messageService.Subscribe("terminal.v1", Exchange, "terminal.*", (sender, e) =>
            {
                var terminal = JObject.Parse(Encoding.UTF8.GetString(e.Body.ToArray()));
                if ((bool?)terminal["IsStarted"] != true) return;
                messageService.Send("status.v1", Exchange, $"status.{terminal["Id"]}",
                    new { TerminalId = terminal["Id"], PluginId = terminal["Plugin"]?["Id"], IsActivated = false }, true);
            });
    }
}
