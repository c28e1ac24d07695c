/*
 * Supplies the plugin configuration through the shared base service by naming its base and user
 * XML files and the default values the base class can return.
 */
using LazyCache;
using Plugin.App.Models;
using Plugin.Sdk.Services;
using Resto.Front.Api;
using Serilog;

namespace Plugin.App.Services
{
    public class PluginConfigurationService : BaseConfigurationService<PluginConfiguration>
    {
        public PluginConfigurationService(IPluginIntegrationService integrationService, 
            IAppCache appCache, ILogger logger) : 
            base(integrationService, appCache, logger)
        {
            
        }

        /// <summary>
        /// Defaults are ten minutes before a status change, fifteen-minute transfer steps for
        /// deliveries and preorders, empty source names and sound notifications turned off.
        /// </summary>
        protected override PluginConfiguration GetDefaultConfig()
        {
            return new PluginConfiguration()
            {
                MinutesToChangeStatus = 10,
                StepTimeTransferDelivery = 15,
                StepTimeTransferPreorder = 15,
                OtherSource = string.Empty,
                DeliveryClubSource = string.Empty,
                OwnDeliverySource = string.Empty,
                YandexEatSource = string.Empty,
                IsEnableSoundNotification = false
            };
        }

        /// <summary>
        /// Two names: a base file and the plugin's own file; the base class decides how they are
        /// read.
        /// </summary>
        protected override string BaseConfigFileName => @"base.mcc_config.xml";
        protected override string ConfigFileName => @"mcc_config.xml";
    }
}
