/*
 * Describes a level and the progress kept for it. Level pairs an id and display name with a
 * teleport flag and a LevelData. LevelData gathers lists of string keys for opened chests, killed
 * enemies, picked-up floor items and found notes, plus dictionaries mapping string keys to each
 * interactive object's own data record.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Level
{
    public string id;
    public string name;
    public bool hasTeleport;
    public LevelData levelData;

    /// <summary>
    /// The id "level1" counts as unlocked whatever its data says; any other level reads the flag
    /// from levelData and counts as locked when levelData is null.
    /// </summary>
    public bool isTeleportUnlocked()
    {
        if (this.id == "level1")
        {
            return true;
        }

        if (levelData != null)
        {
            return levelData.isTeleportUnlocked;
        }
        return false;
    }
}

/// <summary>
/// This is the type LevelManager reads from the save file's levelData entries; every list and
/// dictionary starts empty rather than null.
/// </summary>
[System.Serializable]
public class LevelData
{
    public bool isTeleportUnlocked;
    public List<string> openedChests = new List<string>();
    public List<string> killedEnemies = new List<string>();
    public List<string> pickedUpItemsOnFloor = new List<string>();
    public List<string> foundNotes = new List<string>();

    public Dictionary<string, Door.DoorData> doors = new Dictionary<string, Door.DoorData>();
    public Dictionary<string, SkullGemLock.SkullGemLockData> skullGemLocks = new Dictionary<string, SkullGemLock.SkullGemLockData>();
    public Dictionary<string, SecretDoor.SecretDoorData> secretDoors = new Dictionary<string, SecretDoor.SecretDoorData>();
    public Dictionary<string, DoorLever.DoorLeverData> doorLevers = new Dictionary<string, DoorLever.DoorLeverData>();
    public Dictionary<string, Breakable.BreakableData> breakables = new Dictionary<string, Breakable.BreakableData>();
    public Dictionary<string, SkillStand.SkillStandData> skillStands = new Dictionary<string, SkillStand.SkillStandData>();
    /// <summary>
    /// Unlike the other maps, each entry here is itself a map from string to float.
    /// </summary>
    public Dictionary<string, Dictionary<string, float>> enemyLocations = new Dictionary<string, Dictionary<string, float>>();
    public Dictionary<string, Well.WellData> wells = new Dictionary<string, Well.WellData>();
    public Dictionary<string, TrapLever.TrapLeverData> trapLevers = new Dictionary<string, TrapLever.TrapLeverData>();
    public Dictionary<string, BreakableWoodWall.BreakableWoodWallData> breakableWoodWalls = new Dictionary<string, BreakableWoodWall.BreakableWoodWallData>();
    public Dictionary<string, CollectibleIngredient.CollectibleIngredientData> collectibleIngredients = new Dictionary<string, CollectibleIngredient.CollectibleIngredientData>();
    public Dictionary<string, PrayingAltar.PrayingAltarData> prayingAltars = new Dictionary<string, PrayingAltar.PrayingAltarData>();
    public Dictionary<string, ClickAltar.ClickAltarData> clickAltars = new Dictionary<string, ClickAltar.ClickAltarData>();
    public Dictionary<string, SummoningStatue.SummoningStatueData> summoningStatues = new Dictionary<string, SummoningStatue.SummoningStatueData>();
}
