/*
 * Drives the daily dungeon flow on the stub engine. It starts a dungeon from its quest-panel row,
 * checks the scene switch and where the party lands, then leaves through the completed panel and
 * checks the cooldown. It also covers the reminder notifications and their settings dropdown, and
 * the started dungeon's enemy data reaching an enemy woken by a kill. Frames advance through
 * Engine.Step and Engine.Run, and results are read back from the managers and from the rows that
 * Row finds by dungeon id. BuildDailyDungeon is registered as the builder for "daily_dungeon_1",
 * so loading that scene creates the objects the dungeon code finds by name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Unity.Notifications.Android;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class DailyDungeonTests : GameTest
{
    [Fact]
    public void AStartedDungeonIsEnteredOnItsRouteAndCountedOnceItsCompletedPanelIsLeft()
    {
        GameManager gm = World.Load("level1", () => new GameObject("LevelTeleportPoint"));

        // The scene name must match the one Grim's easy start loads, as the active-scene check
        // after StartEasy shows.
        Engine.RegisterScene("daily_dungeon_1", BuildDailyDungeon);
        // Both players are set to level 10, so the Grim and Tunnels buttons checked next start out
        // interactable.
        gm.leftPlayerManager.stat.level = gm.rightPlayerManager.stat.level = 10;
        gm.OpenQuestPanel("dailyDungeons");
        DailyDungeonTabElementUi grim = Row(1), tunnels = Row(2);
        Assert.True(grim.easyButton.interactable && tunnels.hardButton.interactable);

        grim.StartEasy();
        // The scene switch is given two frames before the active scene is checked.
        Engine.Step();
        Engine.Step();
        Assert.Equal(1f, Time.timeScale);
        // Starting the dungeon leaves exactly one notification scheduled, and it names the started
        // dungeon.
        Assert.Contains("The Grim Dungeon", Assert.Single(AndroidNotificationCenter.Scheduled.Values).Text);
        DailyDungeonManager dungeons = gm.dailyDungeonManager;
        Assert.Equal("daily_dungeon_1", SceneManager.GetActiveScene().name);
        Assert.Equal((1, 0), (grim.dailyDungeon.timesStartedEasy, grim.dailyDungeon.timesCompletedEasy));
        // The party lands on LevelStartPoint's x and z (12, 18) and keeps its own height; the
        // start's 90-degree turn about y reads back as Facing.EAST.
        Assert.Equal(new Vector3(12, gm.playerPrefab.transform.position.y, 18), gm.playerPrefab.transform.position);
        Assert.Equal(Facing.EAST, gm.playerPrefab.GetComponent<GridMovement>().GetFacing());
        // The chosen route selects which of the four built routes is checked: its door goes from
        // LEVER, as built, to CLICK, and its "b" chest drops at level 3.
        int route = dungeons.startedDungeonRoute;
        Assert.Equal(Door.OpenType.CLICK, GameObject.Find("Route" + route + "Door").GetComponent<Door>().openType);
        Assert.Equal(3, GameObject.Find("RewardChestRoute" + route + "b").GetComponent<Chest>().dropLevel);
        // After more than a second the rows refresh. While a dungeon is in progress, every row's
        // buttons are locked, including the other dungeon's hard button.
        Engine.Run(1.1f);
        Assert.False(grim.easyButton.interactable || tunnels.hardButton.interactable);
        Assert.Equal("Dynamic/In progress", grim.timerText.text);

        // One forward move toward the CompletedTeleport collider brings up the completed panel.
        gm.playerPrefab.GetComponent<GridMovement>().ButtonForward();
        Assert.True(DailyDungeonManagerUi.instance.levelCompletedPanelGo.activeSelf);
        // Leaving through the panel returns to level1 and clears startedDungeon. The completion is
        // counted only now: it was 0 while inside and is 1 after.
        DailyDungeonManagerUi.instance.ExitFromDungeon();
        Engine.Step();
        Engine.Step();
        Assert.Equal("level1", SceneManager.GetActiveScene().name);
        Assert.Null(dungeons.startedDungeon);
        Assert.Equal(1, grim.dailyDungeon.timesCompletedEasy);
        Engine.Run(1.1f);
        Assert.False(grim.easyButton.interactable);
        Assert.True(tunnels.hardButton.interactable);
        // The cooldown runs a day from the attempt, so right after it the countdown starts with
        // "23:59:".
        Assert.StartsWith("23:59:", grim.dailyDungeon.GetOpensIn());
        // A start during the cooldown is ignored: timesStartedEasy stays at 1.
        grim.StartEasy();
        Assert.Equal(1, grim.dailyDungeon.timesStartedEasy);
    }

    [Fact]
    public void ADungeonOnItsCooldownIsRemindedWhenItReopensUnlessRemindersAreTurnedOff()
    {
        GameManager gm = World.Load();
        // With the left player at level 3, only one reminder is expected, for The Grim Dungeon,
        // even though both dungeons were attempted.
        gm.leftPlayerManager.stat.level = 3;
        // Both attempts lie an hour back, so both dungeons are still on their one-day cooldown.
        DateTime attempt = DateTime.Now.AddHours(-1);
        gm.dailyDungeonManager.LoadDataFromSave(new List<DailyDungeon>
        {
            new DailyDungeon { id = 1, lastAttemptDateTime = attempt }, new DailyDungeon { id = 2, lastAttemptDateTime = attempt }
        });
        LocalNotificationManager reminders = LocalNotificationManager.instance;
        reminders.Schedule();
        AndroidNotification reminder = Assert.Single(AndroidNotificationCenter.Scheduled.Values);
        Assert.Contains("The Grim Dungeon", reminder.Text);
        // The reminder fires one day after the attempt, within a second's tolerance.
        Assert.Equal(attempt.AddDays(1), reminder.FireTime, TimeSpan.FromSeconds(1));
        // Value 1 is the dropdown's starting setting, with reminders on.
        Assert.Equal(1, reminders.settingsDropdown.value);

        // Setting the dropdown to 0 removes the scheduled reminders at once, and a later Schedule
        // adds none. Setting it back to 1 schedules the reminder again.
        reminders.settingsDropdown.value = 0;
        Assert.Empty(AndroidNotificationCenter.Scheduled);
        reminders.Schedule();
        Assert.Empty(AndroidNotificationCenter.Scheduled);
        reminders.settingsDropdown.value = 1;
        Assert.Single(AndroidNotificationCenter.Scheduled);
    }

    [Fact]
    public void AnEnemyWokenByAKillInAStartedDungeonKeepsTheDungeonsData()
    {
        GameManager gm = World.Load("level1", () => new GameObject("SpawnParticlePool"));
        DailyDungeonManager dungeons = gm.dailyDungeonManager;
        // Marks dungeon 1 as started without loading its scene.
        dungeons.startedDungeon = dungeons.GetById(1);
        GoblinWarrior goblin = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 3f), 100f);
        // The sleeper gets the components it needs, its own enemyData and no patrol points, and
        // stays inactive until the kill wakes it.
        var sleeper = new GameObject("GoblinWarrior") { tag = "enemy" };
        sleeper.SetActive(false);
        sleeper.AddComponent<NavMeshAgent>();
        sleeper.AddComponent<Animator>();
        GoblinWarrior woken = sleeper.AddComponent<GoblinWarrior>();
        woken.enemyData = ScriptableObject.CreateInstance<EnemyData>();
        woken.patrolPoints = new Transform[0];
        goblin.activateEnemiesOnDie.Add(sleeper);

        // The 1000 damage kills the goblin, and that activates each object in its
        // activateEnemiesOnDie list.
        goblin.Hurt(1000f, null, false);
        Assert.True(sleeper.activeSelf);
        // The woken enemy takes the exact instance the manager hands out for the started dungeon,
        // not its own enemyData.
        Assert.Same(dungeons.GetStartedDungeonEnemyData(), woken.localEnemyData);
    }

    private static DailyDungeonTabElementUi Row(int id)
    {
        // Single throws unless exactly one row carries the id.
        return UnityEngine.Object.FindObjectsOfType<DailyDungeonTabElementUi>().Single(r => r.dailyDungeon.id == id);
    }

    /// <summary>
    /// A daily dungeon scene: its start point, its completion teleport and, for each of its four
    /// routes, the spawn points, the doors and the reward chests.
    /// </summary>
    private static void BuildDailyDungeon()
    {
        var start = new GameObject("LevelStartPoint");
        start.transform.position = new Vector3(12, 0, 18);
        start.transform.rotation = Quaternion.Euler(0, 90, 0);
        new GameObject("Enemies");
        // The tag marks this collider as the completion teleport; it sits 3 units east of the
        // start point.
        new GameObject("CompletedTeleport", typeof(BoxCollider)) { tag = "DailyDungeonCompletedTeleport" }.transform.position = new Vector3(15, 0, 18);
        for (int route = 1; route <= 4; route++)
        {
            new GameObject("EnemySpawnPointsRoute" + route);
            new GameObject("RewardDoorRoute" + route, typeof(AudioSource), typeof(Door));
            // Route doors are built as LEVER, so the CLICK seen for the started route is set when
            // the dungeon starts.
            new GameObject("Route" + route + "Door", typeof(AudioSource), typeof(Door)).GetComponent<Door>().openType = Door.OpenType.LEVER;
            new GameObject("RewardChestRoute" + route + "a", typeof(Chest));
            new GameObject("RewardChestRoute" + route + "b", typeof(Chest));
        }
    }
}
