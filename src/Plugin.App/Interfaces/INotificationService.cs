/*
 * Contract for posting leveled notifications and connecting to a DynamicData change stream of
 * them.
 */
using System;
using DynamicData;
using Plugin.App.Enums;
using Plugin.App.Models.Notification;

namespace Plugin.App.Interfaces
{
    public interface INotificationService
    {
        IObservable<IChangeSet<NotificationDto>> NotificationListConnect();

        void SendNotification(string title, string message, NotificationLevel level);
    }
}
