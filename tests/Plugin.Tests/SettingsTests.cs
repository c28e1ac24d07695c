/*
 * Checks that the configuration service returns defaults before any save, stores a saved
 * configuration through the POS fixture, and pushes it on Changed.
 */
using System;
using System.Collections.Generic;
using LazyCache;
using Plugin.App.Models;
using Plugin.App.Services;
using Serilog.Core;
using Xunit;

namespace Plugin.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void DefaultsUntilSavedThenSavedSettingsAreReadBackAndPushed()
        {
            using var pos = new PosFixture();
            var changed = new List<PluginConfiguration>();
            using var subscription = pos.Configuration.Changed.Subscribe(changed.Add);

            var defaults = pos.Configuration.Get();
            pos.Configuration.Save(new PluginConfiguration { MinutesToChangeStatus = 3, YandexEatSource = "Yandex" });
            // A fresh service with its own new cache reads from the same POS, so these values
            // cannot come from the first service's cache.
            var saved = new PluginConfigurationService(pos.Pos, new CachingService(), Logger.None).Get();

            Assert.Equal((10, 15, string.Empty), (defaults.MinutesToChangeStatus, defaults.StepTimeTransferDelivery, defaults.YandexEatSource));
            Assert.Equal((3, "Yandex"), (saved.MinutesToChangeStatus, saved.YandexEatSource));
            // Get emits nothing on Changed; only the Save does, exactly once.
            Assert.Equal(3, Assert.Single(changed).MinutesToChangeStatus);
        }
    }
}
