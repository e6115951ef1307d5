/*
 * Holds one daily dungeon's settings, its per-difficulty start and completion counts, and its
 * entry cooldown. Only id, the counters and lastAttemptDateTime lack NonSerialized; every other
 * field is excluded from serialization. Starting any difficulty records the dungeon and difficulty
 * on the daily dungeon manager, stamps the attempt time, and asks the manager to start it, so the
 * cooldown runs from entry rather than from completion.
 */
using UnityEngine;
using System;
using I2.Loc;

[Serializable]
public class DailyDungeon
{
    public enum Difficulty
    {
        EASY,
        MEDIUM,
        HARD
    }

    public int id;
    [NonSerialized] public string name;
    [NonSerialized] public string description;
    [NonSerialized] public string sceneName = "";
    [NonSerialized] public int routeCount = 4;
    [NonSerialized] public bool isRandomSpawn = true;
    [NonSerialized] public bool isUnlockedByStory;
    [NonSerialized] public int requiredLevel;
    [NonSerialized] public int easyLevel;
    [NonSerialized] public int mediumLevel;
    [NonSerialized] public int hardLevel;
    [NonSerialized] public EnemyData enemyDataEasy;
    [NonSerialized] public EnemyData enemyDataMedium;
    [NonSerialized] public EnemyData enemyDataHard;
    [NonSerialized] public int easyLootLevel;
    [NonSerialized] public int mediumLootLevel;
    [NonSerialized] public int hardLootLevel;
    public int timesCompletedEasy;
    public int timesCompletedMedium;
    public int timesCompletedHard;
    public int timesStartedEasy;
    public int timesStartedMedium;
    public int timesStartedHard;

    /// <summary>
    /// MinValue marks a dungeon that was never attempted, so the cooldown check passes as soon as
    /// the story unlocks it.
    /// </summary>
    public DateTime lastAttemptDateTime = DateTime.MinValue;
    /// <summary>
    /// 1440 minutes is 24 hours.
    /// </summary>
    [NonSerialized] public int minutesBetweenEnter = 1440;
    [NonSerialized] public Color32 backgroundImageColor;

    public bool IsOpen()
    {
        // Now must be strictly later than the last attempt plus the cooldown: an attempt at 10:00
        // with 1440 minutes opens only after 10:00 the next day.
        if (isUnlockedByStory && lastAttemptDateTime.AddMinutes(minutesBetweenEnter) <
            GameManager.instance.dailyDungeonManager.GetCurrentDateTime())
        {
            return true;
        }

        return false;
    }

    public string GetOpensIn()
    {
        TimeSpan diff = lastAttemptDateTime.AddMinutes(minutesBetweenEnter) -
                        GameManager.instance.dailyDungeonManager.GetCurrentDateTime();
        // Hours, minutes and seconds are each padded to two digits, so 2h 5m 9s remaining shows as
        // 02:05:09.
        return ($"{diff.Hours:D2}:{diff.Minutes:D2}:{diff.Seconds:D2}");
    }

    public DateTime GetNextOpenDateTime()
    {
        TimeSpan diff = lastAttemptDateTime.AddMinutes(minutesBetweenEnter) -
                        GameManager.instance.dailyDungeonManager.GetCurrentDateTime();
        // Adding the remaining seconds to now gives the last attempt plus minutesBetweenEnter.
        return GameManager.instance.dailyDungeonManager.GetCurrentDateTime().AddSeconds(diff.TotalSeconds);
    }

    public void StartEasy()
    {
        timesStartedEasy++;
        // Set before Start so that the manager's StartDungeon can read which dungeon and
        // difficulty were chosen.
        GameManager.instance.dailyDungeonManager.startedDungeon = this;
        GameManager.instance.dailyDungeonManager.startedDungeonDifficulty = Difficulty.EASY;
        Start();
    }

    public void StartMedium()
    {
        timesStartedMedium++;
        GameManager.instance.dailyDungeonManager.startedDungeon = this;
        GameManager.instance.dailyDungeonManager.startedDungeonDifficulty = Difficulty.MEDIUM;
        Start();
    }

    public void StartHard()
    {
        timesStartedHard++;
        GameManager.instance.dailyDungeonManager.startedDungeon = this;
        GameManager.instance.dailyDungeonManager.startedDungeonDifficulty = Difficulty.HARD;
        Start();
    }

    private void Start()
    {
        // Save attempt date
        lastAttemptDateTime = GameManager.instance.dailyDungeonManager.GetCurrentDateTime();

        // Start the dungeon
        GameManager.instance.dailyDungeonManager.StartDungeon();
    }
}
