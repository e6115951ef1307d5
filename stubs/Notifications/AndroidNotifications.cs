// Stand-in for Unity Mobile Notifications (Unity.Notifications.Android): channels and scheduled notifications kept in memory.
using System;
using System.Collections.Generic;

namespace Unity.Notifications.Android
{
    public enum Importance
    {
        High = 4
    }

    public struct AndroidNotificationChannel
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public Importance Importance { get; set; }
    }

    public struct AndroidNotification
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public string SmallIcon { get; set; }
        public string LargeIcon { get; set; }
        public DateTime FireTime { get; set; }
        public bool ShouldAutoCancel { get; set; }
    }

    public static class AndroidNotificationCenter
    {
        private static readonly Dictionary<string, AndroidNotificationChannel> channels = new Dictionary<string, AndroidNotificationChannel>();
        private static readonly Dictionary<int, AndroidNotification> scheduled = new Dictionary<int, AndroidNotification>();
        private static int lastId;

        /// <summary>The registered channels by id.</summary>
        public static IReadOnlyDictionary<string, AndroidNotificationChannel> Channels
        {
            get { return channels; }
        }

        /// <summary>The notifications waiting to fire, by the id SendNotification answered.</summary>
        public static IReadOnlyDictionary<int, AndroidNotification> Scheduled
        {
            get { return scheduled; }
        }

        public static void RegisterNotificationChannel(AndroidNotificationChannel channel)
        {
            channels[channel.Id] = channel;
        }

        /// <summary>
        /// channelId is ignored and nothing is ever shown at FireTime, unlike the real center,
        /// which posts the notification on that channel at that time; ids here count up from 1.
        /// </summary>
        public static int SendNotification(AndroidNotification notification, string channelId)
        {
            lastId++;
            scheduled[lastId] = notification;
            return lastId;
        }

        public static void CancelScheduledNotification(int id)
        {
            scheduled.Remove(id);
        }

        public static void CancelAllScheduledNotifications()
        {
            scheduled.Clear();
        }

        /// <summary>
        /// The same as CancelAllScheduledNotifications here, since nothing is ever displayed.
        /// </summary>
        public static void CancelAllNotifications()
        {
            scheduled.Clear();
        }
    }
}
