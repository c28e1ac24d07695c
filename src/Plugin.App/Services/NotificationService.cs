/*
 * Keeps posted notifications in a DynamicData SourceList. Each Connect subscriber gets the current
 * items and later additions as change sets; nothing here removes entries.
 */
using System;
using DynamicData;
using Plugin.App.Enums;
using Plugin.App.Interfaces;
using Plugin.App.Models.Notification;

namespace Plugin.App.Services
{
    public class NotificationService : INotificationService, IDisposable
    {
        private readonly SourceList<NotificationDto> _notificationList = new();

        public IObservable<IChangeSet<NotificationDto>> NotificationListConnect()
        {
            return _notificationList.Connect();
        }

        public void SendNotification(string title, string message, NotificationLevel level)
        {
            _notificationList.Add(new NotificationDto
            {
                Id = Guid.NewGuid(),
                Create = DateTime.Now.ToString("HH:mm"),
                Title = title,
                Message = message,
                Level = level
            });
        }

        public void Dispose()
        {
            _notificationList.Dispose();
        }
    }
}
