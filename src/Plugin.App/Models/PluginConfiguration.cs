/*
 * Plugin settings with a source string per delivery channel and integer timing values, which keep
 * their defaults unless assigned: for example, 10 for MinutesToChangeStatus and 15 for both
 * transfer steps.
 */
namespace Plugin.App.Models
{
    public class PluginConfiguration
    {
        public string YandexEatSource { get; set; }

        public string DeliveryClubSource { get; set; }

        public string OwnDeliverySource { get; set; }

        public string OtherSource { get; set; }

        public int MinutesToChangeStatus { get; set; } = 10;

        public int StepTimeTransferDelivery { get; set; } = 15;

        public int StepTimeTransferPreorder { get; set; } = 15;

        public bool IsEnableSoundNotification { get; set; }
    }
}
