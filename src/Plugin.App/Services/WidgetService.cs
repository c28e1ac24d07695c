/*
 * Runs a licensing handshake over a message queue on the Licensing exchange. Start subscribes to
 * this terminal's status queue and to ping messages, then announces the terminal. CheckStatus
 * answers recent pings with a Ping, and EventHandler turns status messages into showing or closing
 * the widget window. IsActivated keeps the last state applied, and Stop and Dispose republish the
 * terminal with IsStarted set to false.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reactive.Disposables;
using System.Text;
using System.Windows;
using LazyCache;
using MessageQueue.RabbitMq;
using Plugin.App.Interfaces;
using Plugin.App.Models.MQModel;
using Plugin.App.Wpf.View.Widget;
using RabbitMQ.Client.Events;
using Resto.Front.Api;
using Serilog;
using Status = Plugin.App.Models.MQModel.Status;
using Terminal = Plugin.App.Models.MQModel.Terminal;
using Plugin.App.Enums;
using Plugin.App.Extensions;
using Plugin.App.Helpers;
using Plugin.App.Wpf.Extension;

namespace Plugin.App.Services
{
    public class WidgetService : IWidgetService, IDisposable
    {
        private readonly Serilog.ILogger _logger;
        private readonly CompositeDisposable _disposable = new CompositeDisposable();
        private readonly string _exchangeName = "Licensing";
        private readonly IMessageService _messageService;
        private readonly Random _random = new Random();
        private readonly IViewService _viewService;
        private readonly IAppCache _cache;
        private bool IsActivated { get; set; }
        private readonly Terminal _terminal;

        public WidgetService(ILogger logger, IMessageService messageService, IOperationService operationService, IViewService viewService, IAppCache cache)
        {
            _logger = logger;
            _cache = cache;
            _messageService = messageService;
            _viewService = viewService;
            // The terminal is read once here, and Start, CheckStatus and EventHandler reuse it for
            // ids and routing keys.
            _terminal = operationService.GetMQTerminal();
        }

        public void Start()
        {
            // Both the queue name and the routing key embed the terminal id, so each terminal gets
            // its own status queue.
            var queueName = $"status.{_terminal.Id}";
            _messageService.Subscribe(queueName, _exchangeName, queueName, EventHandler);
            _messageService.Subscribe("status.v1", _exchangeName, $"ping.{_terminal.Id}", CheckStatus);
            _messageService.Send("terminal.v1", _exchangeName, $"terminal.{_terminal.Id}", _terminal,
                true);
        }

        private void CheckStatus(object sender, BasicDeliverEventArgs e)
        {

            // A message with no cap-senttime header is always answered; when the header is
            // present, its UTF-8 text must parse as MM/dd/yyyy HH:mm:ss.
            if (e.BasicProperties.Headers
                .TryGetValue("cap-senttime", out var time))
            {
                var buffer = time as byte[];
                if (DateTime.TryParseExact(Encoding.UTF8.GetString(buffer), "MM/dd/yyyy HH:mm:ss",
                        new CultureInfo("en-US"),
                        DateTimeStyles.AssumeUniversal,
                        out var dateTime) && DateTime.Now - dateTime > TimeSpan.FromMinutes(5))
                {
                    return;
                }
            }

            _messageService.Send("ping.v1", _exchangeName, $"pong.{_terminal.Id}", new Ping
            {
                PluginId = _terminal.Plugin.Id,
                TerminalId = _terminal.Id,
                TimeMsg = DateTimeOffset.Now
            }, true);
        }

        private void EventHandler(object sender, BasicDeliverEventArgs e)
        {
             var status = e.Body.ToArray().GetData<Status>();

            // A null IsActivated counts as not activated.
            var isActivated = status.IsActivated == true;

            _logger.Information($"[D] Initialize dish list. Count position - {_random.Next(0, isActivated ? status.GetHashCode() : 0)}");

            // The flag is pushed before the age check, so subscribers get it even from a stale
            // message.
            RxPluginEventHelper.ViewIsOrderChanged.OnNext(isActivated);

            // This is the same five-minute rule as in CheckStatus, and a stale message leaves the
            // widget and IsActivated unchanged.
            if (e.BasicProperties.Headers
                .TryGetValue("cap-senttime", out var time))
            {
                var buffer = time as byte[];
                if (DateTime.TryParseExact(Encoding.UTF8.GetString(buffer), "MM/dd/yyyy HH:mm:ss",
                        new CultureInfo("en-US"),
                        DateTimeStyles.AssumeUniversal,
                        out var dateTime) && DateTime.Now - dateTime > TimeSpan.FromMinutes(5))
                {
                    return;
                }
            }

            // The widget is shown only on a change from inactive to active.
            if (isActivated && !IsActivated)
            {
                _viewService.ShowWidget();
                IsActivated = isActivated;
                return;
            }

            // The window lookup and close run on the UI dispatcher, because WPF windows belong to
            // their own thread. When no Application exists, the block is skipped and IsActivated
            // is not updated.
            Application.Current?.Dispatcher.Invoke(() =>
            {
                Application.Current.Windows.Cast<Window>()
                    .FirstOrDefault(q => q.GetType().Equals(typeof(WidgetView)))?.Close();
                IsActivated = isActivated;
            });
        }

        public void Stop()
        {
            // Reads a fresh terminal from the plugin context rather than the one cached in the
            // constructor.
            var terminal = PluginContext.Operations.GetMQTerminal();  
            terminal.IsStarted = false;
            _messageService.Send("terminal.v1",
                _exchangeName, $"terminal.{terminal.Id}", terminal,
                true);
        }

        ~WidgetService()
        {
            this.Dispose();
        }

        public void Dispose()
        {
            // Publishes the stopped terminal and then releases the disposables; suppressing
            // finalization keeps the finalizer from sending it again.
            Stop();
            _disposable?.Dispose();
            GC.SuppressFinalize(this);
        }
    }
}
