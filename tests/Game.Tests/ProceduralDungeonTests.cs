/*
 * Covers the procedural pit challenges and the fixed challenge level. This includes finding the
 * pit entrance, starting a level, what the built scene holds, recording completions and best
 * times, the daily start limit, mini-boss addons, and restarting after the reset lever or a death.
 * Level data assets are registered as resources under ProceduralLevelDatas before the game loads.
 * Enemy prefabs are made in the load callback and then attached to that data. BuildPit is
 * registered as the builder of the proceduralChallengeLevelDunGen scene, and starting a pit takes
 * two engine steps before that scene is active.
 */
using System.Collections.Generic;
using System.Linq;
using DunGen;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using Xunit;

public class ProceduralDungeonTests : GameTest
{
    [Fact]
    public void AChallengeIsGeneratedCompletedWithItsBestTimeAndStartedThreeTimesADay()
    {
        var datas = new List<ProceduralLevelData>();
        foreach (int level in new[] { 1, 2 })
        {
            ProceduralLevelData data = ScriptableObject.CreateInstance<ProceduralLevelData>();
            (data.level, data.rewardMinDropLevel, data.rewardMaxDropLevel, data.gearChestPercentage, data.lightIntensity) = (level, 3, 5, 101, 0.7f);
            data.enemyDatas = new List<EnemyData> { ScriptableObject.CreateInstance<EnemyData>() };
            data.miniBossPrefabs = new List<GameObject>();
            data.miniBossEnemyDatas = new List<EnemyData>();
            Engine.RegisterResource("ProceduralLevelDatas/Level" + level, data);
            datas.Add(data);
        }
        GameManager gm = World.Load("level1", () =>
        {
            new GameObject("LevelTeleportPoint");
            new GameObject("PitEntrance", typeof(ProceduralDungeonEntranceClick)).transform.position = new Vector3(0, 0, 6);
            GameObject goblin = World.Prefab<GoblinWarrior>();
            goblin.tag = "enemy";
            goblin.AddComponent<NavMeshAgent>();
            goblin.AddComponent<Animator>();
            goblin.AddComponent<CapsuleCollider>();
            goblin.GetComponent<GoblinWarrior>().patrolPoints = new Transform[0];
            datas.ForEach(d => d.enemyPrefabs = new List<GameObject> { goblin });
        });
        GridMovement party = gm.playerPrefab.GetComponent<GridMovement>();
        // The party's pit light gets a Light component so its intensity can be set and read.
        party.lightForProceduralDungeon.AddComponent<Light>();
        Engine.RegisterScene("proceduralChallengeLevelDunGen", BuildPit);
        ProceduralChallengeManager pits = ProceduralChallengeManager.instance;
        pits.OpenTab();
        // Before the entrance is clicked, the tab shows its not-found view instead of the list.
        Assert.True(pits.notFoundYetGo.activeSelf && !pits.scrollViewGo.activeSelf);
        Engine.SendMessage(GameObject.Find("PitEntrance"), "OnMouseUpAsButton");
        Assert.True(pits.isEntranceFound && pits.scrollViewGo.activeSelf && gm.proceduralDungeonsTab.activeSelf);
        // The click opens the tab with time stopped. Only level 1 can be started, level 2 reads as
        // locked, and a third row without data reads "Soon..".
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Row(1).startButton.interactable);
        Assert.Equal(("Locked", false), (Row(2).startButtonText.text, Row(2).startButton.interactable));
        Assert.Equal("Soon..", Row(3).startButtonText.text);

        // After the two steps for the scene change, time runs again and the level change is over.
        // The party stands on the start point at (30, 42) facing south, which matches BuildPit's
        // yaw of 180.
        Row(1).StartButtonClick();
        Engine.Step();
        Engine.Step();
        Assert.Equal("proceduralChallengeLevelDunGen", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(gm.isLevelChangingInProgress);
        Assert.Contains("Pit ID:", gm.chatWindowText.text);
        Assert.Equal((30f, 42f, Facing.SOUTH), (party.transform.position.x, party.transform.position.z, party.GetFacing()));
        Assert.True(party.lightForProceduralDungeon.activeSelf);
        Assert.Equal(0.7f, party.lightForProceduralDungeon.GetComponent<Light>().intensity);
        Assert.NotNull(GameObject.Find("door_1"));
        // The single spawn point under Tile yields enemy_1, parented to that tile, with an
        // aggressive distance of 30.
        BaseEnemy spawned = GameObject.Find("enemy_1").GetComponent<BaseEnemy>();
        Assert.Equal(("Tile", 30f), (spawned.transform.parent.name, spawned.startAggressiveDistance));
        Chest end = GameObject.Find("EndChest1").GetComponent<Chest>();
        Assert.True(end.isRandom && end.forceDropRarity && end.dropLevel >= 3 && end.dropLevel <= 5);
        Assert.Equal(Item.ItemType.LOCKED_GEAR_CHEST, Assert.Single(GameObject.Find("EndGearChest1").GetComponent<Chest>().items).itemType);
        Assert.False(GuiManager.instance.proceduralDungeonGeneratingPanel.activeSelf);

        // Two seconds in the pit make the first completion, so the best time must fall between 1.9
        // and 2.2. This first run leaves the day's attempt count at 0 and unlocks level 2.
        Engine.Run(2f);
        pits.ExitFromDungeon();
        Engine.Step();
        Assert.Equal("level1", SceneManager.GetActiveScene().name);
        ProceduralLevelUserData record = pits.GetUserDataForLevel(1);
        Assert.Equal(1, record.completedCount);
        Assert.InRange(record.bestTime, 1.9f, 2.2f);
        Assert.Equal(0, pits.numberOfAttemptsToday);
        pits.OpenTab();
        Assert.True(Row(2).startButton.interactable);

        // A slower second run of three seconds adds one completion and one attempt but keeps the
        // two-second best time.
        Row(1).StartButtonClick();
        Engine.Run(3f);
        pits.ExitFromDungeon();
        Engine.Step();
        Assert.Equal((2, 1), (record.completedCount, pits.numberOfAttemptsToday));
        Assert.InRange(record.bestTime, 1.9f, 2.2f);
        // Two more starts bring the attempt count to 3, and after that no row can be started.
        for (int i = 0; i < 2; i++)
        {
            Row(1).StartButtonClick();
            Engine.Step();
        }
        pits.OpenTab();
        Assert.Equal(3, pits.numberOfAttemptsToday);
        Assert.False(Row(1).startButton.interactable || Row(2).startButton.interactable);
    }

    [Fact]
    public void EachMiniBossGetsTheAddonsOfItsOwnTile()
    {
        ProceduralLevelData data = ScriptableObject.CreateInstance<ProceduralLevelData>();
        (data.level, data.rewardMinDropLevel, data.rewardMaxDropLevel) = (1, 3, 5);
        data.enemyDatas = new List<EnemyData> { ScriptableObject.CreateInstance<EnemyData>() };
        // The mini-boss data reuses the enemy data list, and the goblin prefab serves as both the
        // enemy and the mini-boss.
        data.miniBossEnemyDatas = data.enemyDatas;
        Engine.RegisterResource("ProceduralLevelDatas/Level1", data);
        GameManager gm = World.Load("level1", () =>
        {
            GameObject goblin = World.Prefab<GoblinWarrior>(typeof(NavMeshAgent), typeof(Animator));
            goblin.GetComponent<GoblinWarrior>().patrolPoints = new Transform[0];
            data.enemyPrefabs = data.miniBossPrefabs = new List<GameObject> { goblin };
        });
        gm.playerPrefab.GetComponent<GridMovement>().lightForProceduralDungeon.AddComponent<Light>();
        Engine.RegisterScene("proceduralChallengeLevelDunGen", () =>
        {
            BuildPit();
            // Each boss tile gets one mini-boss point and one addon point as children, giving two
            // tiles to tell apart.
            foreach (string tile in new[] { "BossTile1", "BossTile2" })
            {
                var room = new GameObject(tile);
                World.Child(room, "BossPoint", typeof(MiniBossSpawnPoint));
                World.Child(room, "AddonPoint", typeof(MiniBossAddonSpawnPoint));
            }
        });

        ProceduralChallengeManager.instance.StartChallenge(1);
        Engine.Step();
        Engine.Step();
        BaseEnemy[] bosses = Object.FindObjectsOfType<BaseEnemy>().Where(e => e.isBoss).ToArray();
        Assert.Equal(2, bosses.Length);
        // Each of the two bosses must have exactly one enemy to wake at 75% health, and that enemy
        // must share the boss's tile as parent.
        Assert.All(bosses, boss => Assert.Equal(boss.transform.parent, Assert.Single(boss.activateEnemiesOnHealth75).transform.parent));
    }

    [Fact]
    public void TheResetLeverAndARespawnAfterDeathRestartTheChallengeWithItsDoorsClosed()
    {
        GameManager gm = World.Load("level_challenge", BuildChallenge);
        // The door is opened first, and teleporting back into the level must leave it open.
        Engine.SendMessage(GameObject.Find("ChallengeDoor"), "OnMouseDown");
        gm.TeleportToLevel("level_challenge");
        Engine.Step();
        Assert.True(ChallengeDoor().isOpened);

        // Pulling the reset lever closes the door again within 0.6 seconds.
        Engine.SendMessage(GameObject.Find("ResetLever"), "OnMouseDown");
        Engine.Run(0.6f);
        Assert.False(ChallengeDoor().isOpened);

        Engine.SendMessage(GameObject.Find("ChallengeDoor"), "OnMouseDown");
        // With the door open again, 10000 damage to both heroes ends the game and shows the
        // challenge game-over panel.
        gm.DamageAllPlayer(10000);
        Engine.Run(1.5f);
        Assert.True(gm.isGameOver && GuiManager.instance.gameOverPanelAtChallengeLevel.activeSelf);
        // Respawning clears the game over, fills the right hero's health, puts the party at height
        // 2 and closes the door.
        GuiManager.instance.RespawnAfterChallengeLevelDead();
        Engine.Step();
        Assert.False(gm.isGameOver || GuiManager.instance.gameOverPanelAtChallengeLevel.activeSelf);
        Assert.Equal(gm.rightPlayerManager.stat.maxHealthPoints, gm.rightPlayerManager.stat.healthPoints);
        Assert.Equal(2f, gm.playerPrefab.transform.position.y);
        Assert.False(ChallengeDoor().isOpened);
    }

    private static Door.DoorData ChallengeDoor()
    {
        return GameObject.Find("ChallengeDoor").GetComponent<Door>().doorData;
    }

    /// <summary>The challenge level: its doors under their root, the start point and the reset lever.</summary>
    private static void BuildChallenge()
    {
        // LevelTeleportPoint gives the level its start point, and the door sits under a Doors root
        // with the door tag.
        new GameObject("LevelTeleportPoint");
        GameObject door = World.Child(new GameObject("Doors"), "ChallengeDoor", typeof(AudioSource), typeof(Door));
        door.tag = "door";
        door.transform.position = new Vector3(0, 0, 3);
        var lever = new GameObject("ResetLever", typeof(ChallengeResetLever));
        // The lever component's lever field is set to the object's own child named Lever.
        lever.GetComponent<ChallengeResetLever>().lever = World.Child(lever, "Lever");
    }

    private static ProceduralDungeonTabElementUi Row(int level)
    {
        // Single throws if no row, or more than one row, has this level.
        return Object.FindObjectsOfType<ProceduralDungeonTabElementUi>().Single(r => r.level == level);
    }

    /// <summary>
    /// The challenge scene as its tiles leave it: the generator, the start point, the end chests, a
    /// door and an enemy spawn point.
    /// </summary>
    private static void BuildPit()
    {
        // The generator object carries both the runtime dungeon and the challenge generator. The
        // start point at (30, 0, 42) with yaw 180 sets the party's expected spawn point and
        // facing.
        new GameObject("Generator", typeof(RuntimeDungeon), typeof(ProceduralChallengeGeneratorManager));
        var start = new GameObject("LevelTeleportPoint");
        start.transform.position = new Vector3(30, 0, 42);
        start.transform.rotation = Quaternion.Euler(0, 180, 0);
        foreach (string chest in new[] { "EndChest1", "EndChest2", "EndGearChest1" })
        {
            new GameObject(chest, typeof(Chest));
        }
        new GameObject("TileDoor", typeof(AudioSource), typeof(Door));
        // A Tile root holds one EnemySpawnPoint child, which is where enemy_1 is expected to
        // appear.
        World.Child(new GameObject("Tile"), "SpawnPoint", typeof(EnemySpawnPoint));
    }
}
