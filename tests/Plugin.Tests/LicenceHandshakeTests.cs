/*
 * Checks the licence handshake a WidgetService runs over a MessageService while LicensingServer is
 * started on the same service, listening on the terminal's own routing keys. Announcements come
 * out on terminal.<id>, a status message on status.<id>, and pings on ping.<id> are answered on
 * pong.<id>. Replies arrive on other threads, so each check waits on a BlockingCollection with a
 * timeout.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using LazyCache;
using MessageQueue.RabbitMq;
using Plugin.App.Extensions;
using Plugin.App.Models.MQModel;
using Plugin.App.Services;
using Serilog.Core;
using Xunit;

namespace Plugin.Tests
{
    public class LicenceHandshakeTests
    {
        [Fact]
        public void TerminalIsAnnouncedRefusedAnswersFreshPingsAndAnnouncesItsStop()
        {
            using var pos = new PosFixture();
            var terminalId = pos.Pos.Terminal.Id;
            var messages = new MessageService();
            LicensingServer.Start(messages);
            var announced = new BlockingCollection<Terminal>();
            var statuses = new BlockingCollection<Status>();
            var pongs = new BlockingCollection<Ping>();
            messages.Subscribe("test", LicensingServer.Exchange, $"terminal.{terminalId}", (_, e) => announced.Add(e.Body.ToArray().GetData<Terminal>()));
            messages.Subscribe("test", LicensingServer.Exchange, $"status.{terminalId}", (_, e) => statuses.Add(e.Body.ToArray().GetData<Status>()));
            messages.Subscribe("test", LicensingServer.Exchange, $"pong.{terminalId}", (_, e) => pongs.Add(e.Body.ToArray().GetData<Ping>()));
            var widget = new WidgetService(Logger.None, messages, pos.Pos, null, new CachingService());

            widget.Start();

            // Five seconds is the longest wait for each expected message; if nothing arrives by
            // then, the test fails.
            Assert.True(announced.TryTake(out var terminal, 5000));
            Assert.Equal((true, MessageQueueExtension.PluginId, pos.Pos.Restaurant.Name), (terminal.IsStarted, terminal.Plugin.Id, terminal.Organization.Name));
            Assert.True(statuses.TryTake(out var status, 5000));
            Assert.False(status.IsActivated);

            // The first ping is published with a time six minutes in the past and the second is
            // sent now. Exactly one pong is allowed, so only the fresh ping is answered.
            messages.Publish("status.v1", LicensingServer.Exchange, $"ping.{terminalId}", new byte[0], DateTime.UtcNow.AddMinutes(-6));
            messages.Send("status.v1", LicensingServer.Exchange, $"ping.{terminalId}", new { }, true);

            Assert.True(pongs.TryTake(out var pong, 5000));
            Assert.Equal(terminalId, pong.TerminalId);
            // Half a second with no further pong shows the stale ping got no answer.
            Assert.False(pongs.TryTake(out _, 500));

            // Stop sends one more terminal announcement, this time with IsStarted false.
            widget.Stop();

            Assert.True(announced.TryTake(out terminal, 5000));
            Assert.False(terminal.IsStarted);
        }

        [Fact]
        public void DisposedTerminalAnnouncesItsStopOnce()
        {
            using var pos = new PosFixture();
            var messages = new MessageService();
            var announced = new BlockingCollection<Terminal>();
            messages.Subscribe("test", LicensingServer.Exchange, $"terminal.{pos.Pos.Terminal.Id}", (_, e) => announced.Add(e.Body.ToArray().GetData<Terminal>()));

            // The service is created and disposed on its own thread and never started. The
            // collection and the finalizer wait that follow let any finalizer run before the check
            // that only one stop announcement was sent.
            var owner = new Thread(() => new WidgetService(Logger.None, messages, pos.Pos, null, new CachingService()).Dispose());
            owner.Start();
            owner.Join();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            Assert.True(announced.TryTake(out var terminal, 5000));
            Assert.False(terminal.IsStarted);
            Assert.False(announced.TryTake(out _, 500));
        }
    }
}
