using System;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
    /// <summary>
    /// The game's local notifications. Each reminder has a fixed id, so scheduling it again replaces
    /// it and it can be cancelled by id.
    /// </summary>
    public class LocalNotification : MonoBehaviour
    {
        public const int NotCompeleteTutorialNotificationId = 1;
        public const int CompeleteTutorialButNotPlayedNotificationId = 2;
        public const int SkipTutorialButNotPlayedNotificationId = 3;
        public const int DailyCoinCoinNotificationId = 4;
        public const int SpinnerCoinNotificationId = 5;

        /// <summary>
        /// The daily coin and spinner reminders are set while the reward waits unclaimed (every
        /// profile reply sets them again) and cancelled once it is claimed. They come a day after
        /// the last visit, then once a day.
        /// </summary>
        private static readonly TimeSpan DailyInterval = TimeSpan.FromHours(24);

        public void ScheduleCustom(int id, TimeSpan delay, string title, string body)
        {
            NotificationManager.Send(id, delay, title, body);
        }

        public void Cancel(int id)
        {
            NotificationManager.Cancel(id);
        }

        public void CancelAll()
        {
            NotificationManager.CancelAll();
        }

        public void SetDailyCoinDailyLocalNotif()
        {
            SetDailyLocalNotif(DailyCoinCoinNotificationId, "notification_daily_coin");
        }

        public void CancelDailyCoinDailyNotif()
        {
            Cancel(DailyCoinCoinNotificationId);
        }

        public void SetSpinnerDailyLocalNotif()
        {
            SetDailyLocalNotif(SpinnerCoinNotificationId, "notification_spinner");
        }

        public void CancelSpinnerDailyNotif()
        {
            Cancel(SpinnerCoinNotificationId);
        }

        /// <summary>
        /// The daily reminder is the only spinner notification.
        /// </summary>
        public void CancelAllSpinnerNotifs()
        {
            CancelSpinnerDailyNotif();
        }

        private void SetDailyLocalNotif(int id, string messageKey)
        {
            NotificationManager.Send(id, DailyInterval,
                LocalizationSystem.instance.GetLocalizedText("notification_title"),
                LocalizationSystem.instance.GetLocalizedText(messageKey), DailyInterval);
        }
    }
}
