/*
 * Schedules Android local notifications for the moment each eligible daily dungeon next opens, and
 * lets the player turn them off. Start registers the channel, loads the saved choice into the
 * settings dropdown and schedules. Each scheduling pass cancels what came before and stores the
 * new notification ids in PlayerPrefs under numbered keys.
 */
using System.Collections.Generic;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.UI;

public class LocalNotificationManager : MonoBehaviour
{
    public static LocalNotificationManager instance;
    public Dropdown settingsDropdown;
    public int isEnabled = 1;
    List<int> notificationIds = new List<int>();

    private void Awake()
    {
        // Only the first instance is kept in the static field; any later copy destroys its own
        // GameObject.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        var channel = new AndroidNotificationChannel()
        {
            Id = "daily_dungeon_notification",
            Name = "Moonshades Arcane Dungeon",
            Importance = Importance.High,
            Description = "Moonshades Arcane Dungeon notification",
        };
        AndroidNotificationCenter.RegisterNotificationChannel(channel);

        AndroidNotificationCenter.CancelAllNotifications();

        // The stored value defaults to 1, so notifications start enabled; it also serves as the
        // dropdown index, and index 0 is treated as off.
        isEnabled = PlayerPrefs.GetInt("isLocalNotificationEnabled", 1);
        settingsDropdown.value = isEnabled;

        // The listener is added after the saved value is assigned, so loading that value into the
        // dropdown does not call ChangeSettings.
        settingsDropdown.onValueChanged.AddListener((int value) =>
        {
            ChangeSettings(settingsDropdown.value);
        });
        this.Schedule();
    }

    private void ChangeSettings(int value)
    {
        PlayerPrefs.SetInt("isLocalNotificationEnabled", value);
        isEnabled = value;
        if (isEnabled == 0)
        {
            AndroidNotificationCenter.CancelAllNotifications();
            return;
        }
        this.Schedule();
    }

    /// <summary>
    /// Writes the ids in list order to keys noti0, noti1 and so on (three ids fill noti0 to noti2),
    /// then empties the list so the next pass starts fresh.
    /// </summary>
    private void SaveInPlayerPref()
    {
        int index = 0;
        foreach (var item in notificationIds)
        {
            PlayerPrefs.SetInt("noti" + index.ToString(), item);
            index += 1;
        }
        notificationIds.Clear();
    }

    private void DeleteFromPlayerPref()
    {
        for (int i = 0; i < 5; i++)
        {
            // -99 marks a key that was never written, so only stored ids are cancelled; only keys
            // noti0 to noti4 are read.
            int notiId = PlayerPrefs.GetInt("noti" + i.ToString(), -99);
            if (notiId != -99)
            {
                AndroidNotificationCenter.CancelScheduledNotification(notiId);
            }
        }
    }

    public void Schedule()
    {
        if (isEnabled == 0)
        {
            return;
        }
        AndroidNotificationCenter.CancelAllScheduledNotifications();
        AndroidNotificationCenter.CancelAllNotifications();
        this.DeleteFromPlayerPref();

        foreach (var item in GameManager.instance.dailyDungeonManager.dailyDungeons)
        {
            // A dungeon qualifies only if the story has unlocked it and, by the daily dungeon
            // manager's clock, its next opening lies in the future.
            if (item.isUnlockedByStory && item.GetNextOpenDateTime() > GameManager.instance.dailyDungeonManager.GetCurrentDateTime())
            {
                // It is enough for either hero to reach the easy level: with easyLevel 10, heroes
                // at levels 8 and 12 qualify, while heroes at 8 and 9 do not.
                if (item.easyLevel <= GameManager.instance.leftPlayerManager.stat.level ||
                        item.easyLevel <= GameManager.instance.rightPlayerManager.stat.level)
                {
                    var notification = new AndroidNotification()
                    {
                        Title = "The three moon are in alignment.",
                        Text = "Get some legendary loot in " + item.name,
                        SmallIcon = "icon_1",
                        LargeIcon = "icon_0",
                        FireTime = item.GetNextOpenDateTime(),
                        ShouldAutoCancel = true
                    };
                    var notificationId = AndroidNotificationCenter.SendNotification(notification, "daily_dungeon_notification");
                    notificationIds.Add(notificationId);
                }
            }

        }
        this.SaveInPlayerPref();
    }
}
