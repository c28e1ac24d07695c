/*
 * Helpers for the message queue. GetData decodes a message body as UTF-8 JSON into the requested
 * type. GetMQTerminal describes the host terminal for the queue: its restaurant, plus this
 * plug-in's fixed id, its name and its assembly version.
 */
using System;
using System.Text;
using Newtonsoft.Json;
using Plugin.App.Models.MQModel;
using Resto.Front.Api;

namespace Plugin.App.Extensions
{
    public static class MessageQueueExtension
    {
        public static readonly Guid PluginId = new Guid("afc7b42c-dff4-4b3b-b6ef-2bb015b2aae5");

        public const string PluginName = "MiniCallCenter";

        public static T GetData<T>(this byte[] body)
        {
            // Malformed JSON makes JsonConvert throw. A body holding the JSON literal null gives
            // default(T).
            return JsonConvert.DeserializeObject<T>(Encoding.UTF8.GetString(body));
        }

        public static Terminal GetMQTerminal(this IOperationService operationService)
        {
            var terminal = operationService.GetHostTerminal();
            var restaurant = operationService.GetHostRestaurant();

            // IsStarted is always true here, so every description built this way reports a running
            // terminal.
            return new Terminal
            {
                Id = terminal.Id,
                Name = terminal.Name,
                IsStarted = true,
                Organization = new Organization
                {
                    Id = restaurant.Id,
                    Name = restaurant.Name,
                    Address = restaurant.Address
                },
                Plugin = new Models.MQModel.Plugin
                {
                    Id = PluginId,
                    Name = PluginName,
                    Version = typeof(MessageQueueExtension).Assembly.GetName().Version.ToString()
                }
            };
        }
    }
}
