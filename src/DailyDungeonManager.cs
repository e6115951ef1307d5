/*
 * Holds the fixed list of daily dungeons and tracks the one currently being played. The
 * constructor builds three dungeons with enemy stats made in code, and LoadDataFromSave then
 * copies saved counters and last-attempt times onto them by id. While a run is active,
 * startedDungeon, startedDungeonDifficulty and startedDungeonRoute describe it, and the getters
 * map the difficulty to enemy data, loot level and level. StartDungeon must be called after
 * startedDungeon and its difficulty are set. LevelCompleted or RespawnAtBlacksmithCalled clear
 * startedDungeon again, and the tab UI reads that field to lock or unlock its buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.SceneManagement;

public class DailyDungeonManager
{
    public List<DailyDungeon> dailyDungeons = new List<DailyDungeon>();

    /// <summary>
    /// Null while no run is in progress; the null-checking getters then return 1, and the tab UI
    /// enables the buttons of open dungeons.
    /// </summary>
    public DailyDungeon startedDungeon;
    /// <summary>
    /// Set by GetRandomRoute to a value from 1 to the dungeon's routeCount.
    /// </summary>
    public int startedDungeonRoute;
    public DailyDungeon.Difficulty startedDungeonDifficulty;

    public DateTime networkDateTime = DateTime.MinValue;
    public DateTime networkDateTimeSyncedAt = DateTime.MinValue;

    public DailyDungeonManager()
    {
        // Enemy stats are built in code as runtime instances, one per difficulty for each dungeon
        // that has enemies.
        EnemyData enemy1 = ScriptableObject.CreateInstance<EnemyData>();
        enemy1.level = 2;
        enemy1.baseDamage = 15;
        enemy1.baseDropLevel = 2;
        enemy1.baseHp = 120;
        enemy1.baseXp = 15;
        enemy1.attackRate = 2;

        EnemyData enemy2 = ScriptableObject.CreateInstance<EnemyData>();
        enemy2.level = 4;
        enemy2.baseDamage = 40;
        enemy2.baseDropLevel = 4;
        enemy2.baseHp = 360;
        enemy2.baseXp = 20;
        enemy2.attackRate = 2;

        EnemyData enemy3 = ScriptableObject.CreateInstance<EnemyData>();
        enemy3.level = 6;
        enemy3.baseDamage = 70;
        enemy3.baseDropLevel = 5;
        enemy3.baseHp = 500;
        enemy3.baseXp = 30;
        enemy3.attackRate = 2;

        // Dungeons are matched to save data by id, so each id has to stay unique and unchanged for
        // saved progress to load.
        dailyDungeons.Add(new DailyDungeon()
        {
            id = 1,
            name = "The Grim Dungeon",
            description = "daily dungeon 1",
            sceneName = "daily_dungeon_1",
            requiredLevel = 4,
            easyLevel = 3,  // can be tried when level 3
            easyLootLevel = 3,
            mediumLevel = 4,  // can be tried when level 4
            mediumLootLevel = 4,
            hardLevel = 5,  // can be tried when level 5
            hardLootLevel = 6,
            minutesBetweenEnter = 1440,
            isUnlockedByStory = true,
            backgroundImageColor = new Color32(38, 193, 46, 255),
            routeCount = 4,
            enemyDataEasy = enemy1,
            enemyDataMedium = enemy2,
            enemyDataHard = enemy3
        });

        // ENEMY
        EnemyData enemy4 = ScriptableObject.CreateInstance<EnemyData>();
        enemy4.level = 8;
        enemy4.baseDamage = 70;
        enemy4.baseDropLevel = 7;
        enemy4.baseHp = 600;
        enemy4.baseXp = 35;
        enemy4.attackRate = 2.6f;

        EnemyData enemy5 = ScriptableObject.CreateInstance<EnemyData>();
        enemy5.level = 9;
        enemy5.baseDamage = 190;
        enemy5.baseDropLevel = 8;
        enemy5.baseHp = 1200;
        enemy5.baseXp = 35;
        enemy5.attackRate = 2;

        EnemyData enemy6 = ScriptableObject.CreateInstance<EnemyData>();
        enemy6.level = 11;
        enemy6.baseDamage = 260;
        enemy6.baseDropLevel = 9;
        enemy6.baseHp = 1800;
        enemy6.baseXp = 35;
        enemy6.attackRate = 2;

        dailyDungeons.Add(new DailyDungeon()
        {
            id = 2,
            name = "The Restless Tunnels",
            description = "daily dungeon 1",
            sceneName = "daily_dungeon_2",
            requiredLevel = 10,
            easyLevel = 8,
            mediumLevel = 9,
            hardLevel = 11,
            minutesBetweenEnter = 1440,
            easyLootLevel = 7,
            mediumLootLevel = 8,
            hardLootLevel = 9,
            isUnlockedByStory = true,
            backgroundImageColor = new Color32(214, 127, 0, 255),
            routeCount = 1,
            isRandomSpawn = false,
            enemyDataEasy = enemy4,
            enemyDataMedium = enemy5,
            enemyDataHard = enemy6
        });

        // No enemy data, loot levels or requiredLevel are set here, and it is not unlocked by
        // story, so the tab UI shows it as coming soon.
        dailyDungeons.Add(new DailyDungeon()
        {
            id = 3,
            name = "Chaotic Point",
            description = "daily dungeon 1",
            sceneName = "daily_dungeon_1",
            easyLevel = 15,
            mediumLevel = 17,
            hardLevel = 19,
            minutesBetweenEnter = 1440,
            isUnlockedByStory = false,
            backgroundImageColor = new Color32(214, 62, 0, 255),
        });
    }

    /// <summary>
    /// Returns null if no dungeon has that id.
    /// </summary>
    public DailyDungeon GetById(int id)
    {
        return dailyDungeons.Find(item => item.id == id);
    }

    /// <summary>
    /// Reads startedDungeon.sceneName, so startedDungeon must be set first. timeScale is reset to 1
    /// so the dungeon scene runs even if time was paused or slowed before.
    /// </summary>
    public void StartDungeon()
    {
        LocalNotificationManager.instance.Schedule();

        Dictionary<string, object> analytics = new Dictionary<string, object>();
        analytics.Add("name", startedDungeon.sceneName);
        analytics.Add("startedDungeonDifficulty", startedDungeonDifficulty.ToString());
        Analytics.CustomEvent("StartDailyDungeon", analytics);
        Time.timeScale = 1;
        GameManager.instance.questPanel.SetActive(false);
        GameManager.instance.audioManager.UiCommonClick();
        GameManager.instance.StartDailyDungeon(startedDungeon.sceneName);
    }

    public EnemyData GetStartedDungeonEnemyData()
    {
        if (startedDungeonDifficulty == DailyDungeon.Difficulty.EASY)
        {
            return startedDungeon.enemyDataEasy;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.MEDIUM)
        {
            return startedDungeon.enemyDataMedium;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.HARD)
        {
            return startedDungeon.enemyDataHard;
        }

        // Any difficulty not matched above falls back to the hard enemies.
        return startedDungeon.enemyDataHard;
    }

    /// <summary>
    /// Returns 1 when no run is active or the difficulty is unmatched; for example, dungeon 2 on
    /// MEDIUM gives 8.
    /// </summary>
    public int GetStartedDungeonLootLevel()
    {
        if (startedDungeon == null)
        {
            return 1;
        }

        if (startedDungeonDifficulty == DailyDungeon.Difficulty.EASY)
        {
            return startedDungeon.easyLootLevel;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.MEDIUM)
        {
            return startedDungeon.mediumLootLevel;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.HARD)
        {
            return startedDungeon.hardLootLevel;
        }

        return 1;
    }

    /// <summary>
    /// Walks the dungeons in list order and returns the first one that IsOpen and whose easy level
    /// either player has reached. For example, dungeon 1 (easyLevel 3) qualifies with players at
    /// levels 2 and 3. requiredLevel is not checked here.
    /// </summary>
    public DailyDungeon GetFirstOpenDungeon()
    {
        foreach (var item in dailyDungeons)
        {
            if (item.IsOpen())
            {
                if (item.easyLevel <= GameManager.instance.leftPlayerManager.stat.level || item.easyLevel <= GameManager.instance.rightPlayerManager.stat.level)
                {
                    return item;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same mapping as GetStartedDungeonLootLevel but returns the difficulty's level, with
    /// 1 as the fallback.
    /// </summary>
    private int GetStartedDungeonLevel()
    {
        if (startedDungeon == null)
        {
            return 1;
        }

        if (startedDungeonDifficulty == DailyDungeon.Difficulty.EASY)
        {
            return startedDungeon.easyLevel;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.MEDIUM)
        {
            return startedDungeon.mediumLevel;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.HARD)
        {
            return startedDungeon.hardLevel;
        }

        return 1;
    }

    /// <summary>
    /// Does nothing when no run is active. Otherwise it counts the completion for the played
    /// difficulty, sends the analytics event, then clears startedDungeon so the tab UI allows a new
    /// run.
    /// </summary>
    public void LevelCompleted()
    {
        if (startedDungeon == null)
        {
            return;
        }

        if (startedDungeonDifficulty == DailyDungeon.Difficulty.EASY)
        {
            startedDungeon.timesCompletedEasy += 1;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.MEDIUM)
        {
            startedDungeon.timesCompletedMedium += 1;
        }
        else if (startedDungeonDifficulty == DailyDungeon.Difficulty.HARD)
        {
            startedDungeon.timesCompletedHard += 1;
        }

        Dictionary<string, object> analytics = new Dictionary<string, object>();
        analytics.Add("name", startedDungeon.sceneName);
        analytics.Add("startedDungeonDifficulty", startedDungeonDifficulty.ToString());
        Analytics.CustomEvent("CompletedDailyDungeon", analytics);

        // now reset the daily dungeon stare (we left the dungeon)
        startedDungeon = null;
    }

    /// <summary>
    /// Ends the run only when the respawn happens inside the dungeon's own scene; a respawn
    /// elsewhere keeps the run going.
    /// </summary>
    public void RespawnAtBlacksmithCalled()
    {
        if (startedDungeon == null)
        {
            return;
        }

        if (SceneManager.GetActiveScene().name == startedDungeon.sceneName)
        {
            startedDungeon = null;
        }
    }

    /// <summary>
    /// Moves each lastAttemptDateTime back from now by minutesBetweenEnter + 1 hours (1440 gives
    /// 1441 hours earlier), then redraws the panel.
    /// </summary>
    public void ResetTimers()
    {
        foreach (DailyDungeon item in dailyDungeons)
        {
            item.lastAttemptDateTime = GameManager.instance.dailyDungeonManager.GetCurrentDateTime().AddHours(-(item.minutesBetweenEnter + 1));
        }
        DailyDungeonManagerUi.instance.UpdateElements();
    }

    /// <summary>
    /// True if any dungeon uses this scene; dungeons 1 and 3 both use daily_dungeon_1.
    /// </summary>
    public bool IsDailyDungeonScene(string _sceneName)
    {
        if (dailyDungeons.Find(d => d.sceneName == _sceneName) != null)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Copies only progress fields onto the built-in dungeons, matched by id, while the definitions
    /// stay as set in the constructor. Saved entries with unknown ids are ignored, and dungeons
    /// missing from the save keep their current values. A null list leaves everything unchanged.
    /// </summary>
    public void LoadDataFromSave(List<DailyDungeon> dailyDungeonsFromSave)
    {
        if (dailyDungeonsFromSave == null)
        {
            return;
        }

        foreach (var dailyDungeon in dailyDungeons)
        {
            var found = dailyDungeonsFromSave.Find(item => item.id == dailyDungeon.id);
            if (found != null)
            {
                dailyDungeon.timesCompletedEasy = found.timesCompletedEasy;
                dailyDungeon.timesCompletedMedium = found.timesCompletedMedium;
                dailyDungeon.timesCompletedHard = found.timesCompletedHard;
                dailyDungeon.timesStartedEasy = found.timesStartedEasy;
                dailyDungeon.timesStartedMedium = found.timesStartedMedium;
                dailyDungeon.timesStartedHard = found.timesStartedHard;
                dailyDungeon.lastAttemptDateTime = found.lastAttemptDateTime;
            }
        }
    }

    /// <summary>
    /// Takes UTC time from TimeCheatPrevention and converts it to local time; ResetTimers builds
    /// its timestamps from this.
    /// </summary>
    public DateTime GetCurrentDateTime()
    {
        return TimeCheatPrevention.GetDateTimeUTC().ToLocalTime();
    }

    /// <summary>
    /// Integer Random.Range excludes the upper bound, so routeCount 4 yields 1 to 4. Needs
    /// startedDungeon set, and stores the result in startedDungeonRoute.
    /// </summary>
    public int GetRandomRoute()
    {
        int route = UnityEngine.Random.Range(1, startedDungeon.routeCount + 1);
        startedDungeonRoute = route;
        return route;
    }
}
