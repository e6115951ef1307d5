/*
 * Holds the fixed catalogue of levels and links each one to its saved progress. The constructor
 * builds the list in a set order and gives every level an empty LevelData. It then calls
 * AddLevelData, so entries from the current save file replace those defaults by matching id. The
 * lookups search this one list, and GetCurrentLevel uses the active scene's name as the level id,
 * so scene names and ids must match.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelManager
{
    /// <summary>
    /// The order is the order in which the constructor adds levels, and GetAllLevel and
    /// GetAllTeleportableLevel keep it.
    /// </summary>
    public List<Level> levels = new List<Level>();
    public SaveFile currentSaveFile;

    public LevelManager(GameManager gameManager, SaveFile currentSaveFile)
    {
        this.currentSaveFile = currentSaveFile;

        Level level1 = new Level();
        level1.id = "level1";
        level1.name = "The Blacksmith";
        level1.hasTeleport = true;
        // Each level gets its own new LevelData, so a level with no saved entry still has empty
        // progress rather than null.
        level1.levelData = new LevelData();
        levels.Add(level1);

        Level level2 = new Level();
        level2.id = "level2";
        level2.name = "Tombs of the Cruel Wolf";
        level2.hasTeleport = false;
        level2.levelData = new LevelData();
        levels.Add(level2);

        Level level3 = new Level();
        level3.id = "level3";
        level3.name = "Tombs of the Cruel Wolf Level 2";
        level3.hasTeleport = true;
        level3.levelData = new LevelData();
        levels.Add(level3);

        Level level4 = new Level();
        level4.id = "level4";
        level4.name = "The Nether Chambers";
        level4.hasTeleport = false;
        level4.levelData = new LevelData();

        levels.Add(level4);

        Level level5 = new Level();
        level5.id = "level5";
        level5.name = "The Voiceless Dungeon";
        level5.hasTeleport = true;
        level5.levelData = new LevelData();

        levels.Add(level5);



        // Ids do not all follow the levelN pattern, and lookups compare the whole string, so ids
        // like "level_challenge" and "level12Boss" must match exactly, including case.
        Level levelChallenge = new Level();
        levelChallenge.id = "level_challenge";
        levelChallenge.name = "The Wild Lair";
        levelChallenge.hasTeleport = true;
        levelChallenge.levelData = new LevelData();

        levels.Add(levelChallenge);


        Level levelDonations = new Level();
        levelDonations.id = "level_donations";
        levelDonations.name = "The Chamber Of Heroes";
        levelDonations.hasTeleport = false;
        levelDonations.levelData = new LevelData();

        levels.Add(levelDonations);



        Level level6 = new Level();
        level6.id = "level6";
        level6.name = "The Enchanted Labyrinth";
        level6.hasTeleport = true;
        level6.levelData = new LevelData();

        levels.Add(level6);

        Level level7 = new Level();
        level7.id = "level7";
        level7.name = "The Buried Quarters";
        level7.hasTeleport = false;
        level7.levelData = new LevelData();
        levels.Add(level7);
        Level level8 = new Level();
        level8.id = "level8";
        level8.name = "The Cold Pits";
        level8.hasTeleport = false;
        level8.levelData = new LevelData();
        levels.Add(level8);
        Level level9 = new Level();
        level9.id = "level9";
        level9.name = "Forsaken Tunnels";
        level9.hasTeleport = true;
        level9.levelData = new LevelData();
        levels.Add(level9);
        Level level10 = new Level();
        level10.id = "level10";
        level10.name = "Haunt of the Furious Golem";
        level10.hasTeleport = false;
        level10.levelData = new LevelData();
        levels.Add(level10);
        Level level11 = new Level();
        level11.id = "level11";
        level11.name = "The Cursed Labyrinth";
        level11.hasTeleport = true;
        level11.levelData = new LevelData();
        levels.Add(level11);
        Level level12Boss = new Level();
        level12Boss.id = "level12Boss";
        level12Boss.name = "The Savage Point";
        level12Boss.hasTeleport = false;
        level12Boss.levelData = new LevelData();
        levels.Add(level12Boss);
        Level dailyDungeon1 = new Level();
        dailyDungeon1.id = "daily_dungeon_1";
        dailyDungeon1.name = "The Grim Dungeon";
        dailyDungeon1.hasTeleport = false;
        dailyDungeon1.levelData = new LevelData();
        levels.Add(dailyDungeon1);
        Level dailyDungeon2 = new Level();
        dailyDungeon2.id = "daily_dungeon_2";
        dailyDungeon2.name = "The Restless Tunnels";
        dailyDungeon2.hasTeleport = false;
        dailyDungeon2.levelData = new LevelData();
        levels.Add(dailyDungeon2);

        Level proceduralChallengeLevelDunGen = new Level();
        proceduralChallengeLevelDunGen.id = "proceduralChallengeLevelDunGen";
        proceduralChallengeLevelDunGen.name = "Procedural";
        proceduralChallengeLevelDunGen.hasTeleport = false;
        proceduralChallengeLevelDunGen.levelData = new LevelData();
        levels.Add(proceduralChallengeLevelDunGen);

        Level levelDev = new Level();
        levelDev.id = "levelDev";
        levelDev.name = "DEV TEST";
        levelDev.hasTeleport = true;
        levelDev.levelData = new LevelData();
        levels.Add(levelDev);

        Level levelCombatTest = new Level();
        levelCombatTest.id = "levelCombatTest";
        levelCombatTest.name = "levelCombatTest";
        levelCombatTest.levelData = new LevelData();
        levelCombatTest.hasTeleport = true;
        levels.Add(levelCombatTest);
        

        // This runs last so saved data overwrites the defaults of every level added above; a level
        // added after this call would keep empty data.
        AddLevelData();
    }

    public void AddLevelData()
    {
        // With no save file, every level keeps its empty LevelData.
        if (currentSaveFile == null) return;
        for (int i = 0; i < levels.Count; i++)
        {
            // Levels whose id is missing from the save keep their defaults. A saved entry is
            // assigned by reference, so later changes made through the Level object change the
            // same LevelData that the save file's dictionary holds. A null saved entry makes
            // levelData null, which isTeleportUnlocked reads as locked.
            if (currentSaveFile.levelData != null && currentSaveFile.levelData.ContainsKey(levels[i].id))
            {
                levels[i].levelData = currentSaveFile.levelData[levels[i].id];
            }
        }
    }

    public List<Level> GetAllLevel()
    {
        // Returns the live list, not a copy, so a caller that adds or removes entries changes the
        // catalogue.
        return levels;
    }

    public List<Level> GetAllTeleportableLevel()
    {
        // hasTeleport only says that a level has a teleport; whether it is unlocked is checked
        // separately by isTeleportUnlocked. For example, level2 and level4 are left out here.
        return levels.FindAll(item => item.hasTeleport == true);
    }

    public Level GetLevelById(string levelId)
    {
        // Returns the first level with that exact id, or null when none matches.
        return levels.Find(item => item.id == levelId);
    }

    public Level GetCurrentLevel()
    {
        // A scene whose name is not a level id yields null.
        return GetLevelById(SceneManager.GetActiveScene().name);
    }

    public int GetNumberOfLevels()
    {
        return levels.Count;
    }
}
