// Stand-in for the maker's message queue library (MessageQueue.RabbitMq) over RabbitMQ.Client's message types:
// an in-process topic exchange instead of a RabbitMQ broker. Bodies are JSON; each message carries
// the `cap-senttime` header (MM/dd/yyyy HH:mm:ss, en-US, UTC) and is delivered on a worker thread, as a consumer's is.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using RabbitMQ.Client.Events;
using RabbitMQ.Client;

namespace MessageQueue.RabbitMq
{
    public interface IMessageService
    {
        void Subscribe(string queue, string exchange, string routingKey, EventHandler<BasicDeliverEventArgs> handler);

        void Send(string name, string exchange, string routingKey, object body, bool persistent);
    }

    public class MessageService : IMessageService
    {
        private static readonly List<(string Queue, string Exchange, string RoutingKey, EventHandler<BasicDeliverEventArgs> Handler)> Bindings =
            new List<(string, string, string, EventHandler<BasicDeliverEventArgs>)>();

        public void Subscribe(string queue, string exchange, string routingKey, EventHandler<BasicDeliverEventArgs> handler)
        {
            lock (Bindings) Bindings.Add((queue, exchange, routingKey, handler));
        }

        public void Send(string name, string exchange, string routingKey, object body, bool persistent) =>
            Publish(name, exchange, routingKey, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(body)), DateTime.UtcNow, persistent);

        public void Publish(string name, string exchange, string routingKey, byte[] body, DateTime sentTime, bool persistent = true)
        {
            // RabbitMQ.Client makes its message properties itself (the class is internal); a channel would do the same.
            var properties = (IBasicProperties)Activator.CreateInstance(typeof(IModel).Assembly.GetType("RabbitMQ.Client.Framing.BasicProperties"), true);
            properties.Type = name;
            properties.Persistent = persistent;
            properties.Headers = new Dictionary<string, object>
            {
                ["cap-senttime"] = Encoding.UTF8.GetBytes(sentTime.ToString("MM/dd/yyyy HH:mm:ss", new CultureInfo("en-US")))
            };
            lock (Bindings)
                foreach (var binding in Bindings.Where(b => b.Exchange == exchange && Matches(b.RoutingKey, routingKey)))
                    Task.Run(() => binding.Handler(this, new BasicDeliverEventArgs(binding.Queue, 1, false, exchange, routingKey, properties, body)));
        }

        private static bool Matches(string pattern, string routingKey)
        {
            var words = routingKey.Split('.');
            var patternWords = pattern.Split('.');
            return words.Length == patternWords.Length && patternWords.Zip(words, (p, w) => p == "*" || p == w).All(m => m);
        }
    }
}
