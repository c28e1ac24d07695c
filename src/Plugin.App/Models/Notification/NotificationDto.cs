/*
 * A notification record with an id, title, message and level, where the creation moment is held as
 * a string in Create.
 */
using System;
using Plugin.App.Enums;

namespace Plugin.App.Models.Notification
{
    public class NotificationDto
    {
        public Guid Id { get; set; }

        public string Create { get; set; }

        public string Title { get; set; }

        public string Message { get; set; }

        public NotificationLevel Level { get; set; }
    }
}
