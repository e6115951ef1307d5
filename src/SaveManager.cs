/*
 * Stores and restores game state as JSON files under the platform's persistent data path, pairing
 * each data file with a SHA-256 hash file so IsValidSave can detect contents that no longer match.
 * Save merges live scene and manager state into the save already on disk, writes the per-profile
 * save and the profile-independent permanent save, and rotates hourly backups. Load and NewGame
 * write or read the save, register a sceneLoaded handler that runs once, then load a scene; the
 * handler applies the data once the new scene's GameManager exists. Every path is rebuilt from
 * saveProfile.data, so the selected profile decides which folder the main save lives in, while
 * permanent data stays at the root.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using I2.Loc;
using Newtonsoft.Json;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;

public static class SaveManager
{
    /// <summary>
    /// Holds the save deserialized by Load until SceneLoaded hands it to the new scene's
    /// GameManager; the scene finishes loading after Load returns, so the data has to outlive that
    /// call.
    /// </summary>
    public static SaveFile  loadedSave;

    /// <summary>
    /// Builds the save from the running game, writes it and the permanent save with their hashes,
    /// and returns the SaveFile. Starting from the save already on disk keeps the levelData entries
    /// of levels other than the active one; only the active scene's entry is replaced.
    /// </summary>
    public static SaveFile Save(GameManager gameManager, bool resetChallengeLevel = false)
    {
        SaveFile saveFile;

        // Load saved game

        if (IsSaveExists()) {
            saveFile = GetCurrentSaveFile();
        } else {
            saveFile = new SaveFile();
        }

        // The scene name serves both as the level Load reopens and as the levelData key further
        // down.
        saveFile.currentLevelName = SceneManager.GetActiveScene().name;

        saveFile.foundDiaryEntries = gameManager.foundDiaryEntries;
        saveFile.foundNotes = gameManager.foundNotes;
        saveFile.pickedUpNotes = gameManager.pickedUpNotes;
        saveFile.foundMaps = gameManager.foundMaps;
        saveFile.pickedUpMaps = gameManager.pickedUpMaps;
        saveFile.foundArtifacts = gameManager.artifactManager.foundArtifacts;


        saveFile.npcDataBlacksmith = gameManager.npcBlacksmith.npcData;

        saveFile.npcGuardAtLevel3 = gameManager.npcGuardAtLevel3.npcData;
        saveFile.npcGuardAtLevel1 = gameManager.npcGuardAtLevel1.npcData;
        saveFile.npcGuardAtLevel9 = gameManager.npcGuardAtLevel9.npcData;


        saveFile.luckyChestVendor = gameManager.luckyChestVendor.npcData;


        // Level Data
        if (!gameManager.dailyDungeonManager.IsDailyDungeonScene(SceneManager.GetActiveScene().name) && !ProceduralChallengeManager.instance.IsProceduralScene(SceneManager.GetActiveScene().name)) {
            // Daily dungeon and procedural scenes get no per-level entry. Every other scene
            // records its interactive objects keyed by GameObject name, so names must be unique
            // per kind within a scene, because Dictionary.Add throws on a repeated key.
            var data = new LevelData();

            data.isTeleportUnlocked = gameManager.levelManager.GetCurrentLevel().isTeleportUnlocked();


            // Secret doors, trap levers, locks, ingredients, altars, statues, stands and chests
            // are found by component type; the other kinds are found by tag, and those tags must
            // match the project's tags exactly.
            foreach (var secretDoor in UnityEngine.Object.FindObjectsOfType(typeof(SecretDoor)) as SecretDoor[])
            {
                data.secretDoors.Add(secretDoor.name, secretDoor.GetComponent<SecretDoor>().secretDoorData);
            }

            data.pickedUpItemsOnFloor = gameManager.GetPickedUpItemsAtCurrentLevel();

            GameObject[] doorObjects = GameObject.FindGameObjectsWithTag("door");
            foreach (GameObject doorObject in doorObjects) {
                // Failures here are caught per object: a tagged door with no Door component, or a
                // repeated name, is logged and skipped while the other doors are still recorded.
                // In the remaining loops an exception propagates out of Save.
                try {
                    data.doors.Add(doorObject.name, doorObject.GetComponent<Door>().doorData);
                } catch (Exception e) {
                    Debug.LogError("Error in SaveFile() doors: " + e.Message + " " + doorObject.name);
                }
            }


            GameObject[] breakableWoodWalls = GameObject.FindGameObjectsWithTag("BreakableWoodWall");
            foreach (GameObject breakableWoodWallObject in breakableWoodWalls) {
                data.breakableWoodWalls.Add(breakableWoodWallObject.name, breakableWoodWallObject.GetComponent<BreakableWoodWall>().breakableWoodWallData);
            }

            GameObject[] doorLeverObjects = GameObject.FindGameObjectsWithTag("doorLever");
            foreach (GameObject doorLeverObject in doorLeverObjects) {
                data.doorLevers.Add(doorLeverObject.name, doorLeverObject.GetComponent<DoorLever>().doorLeverData);
            }

            foreach (var trapLever in UnityEngine.Object.FindObjectsOfType(typeof(TrapLever)) as TrapLever[])
            {
                data.trapLevers.Add(
                    trapLever.gameObject.name,
                    trapLever.GetComponent<TrapLever>().trapLeverData
                );
            }

            GameObject[] breakableObjects = GameObject.FindGameObjectsWithTag("breakable");
            foreach (GameObject breakableObject in breakableObjects) {
                data.breakables.Add(breakableObject.name, breakableObject.GetComponent<Breakable>().breakableData);
            }

            GameObject[] wellObjects = GameObject.FindGameObjectsWithTag("well");
            foreach (GameObject wellObject in wellObjects) {
                data.wells.Add(wellObject.name, wellObject.GetComponent<Well>().wellData);
            }

            foreach (var skullGemLock in UnityEngine.Object.FindObjectsOfType(typeof(SkullGemLock)) as SkullGemLock[]) {
                data.skullGemLocks.Add(
                    skullGemLock.gameObject.name,
                    skullGemLock.GetComponent<SkullGemLock>().skullGemLockData
                );
            }

            foreach (var collectibleIngredient in UnityEngine.Object.FindObjectsOfType(typeof(CollectibleIngredient)) as CollectibleIngredient[]) {
                data.collectibleIngredients.Add(
                    collectibleIngredient.gameObject.name,
                    collectibleIngredient.GetComponent<CollectibleIngredient>().collectibleIngredientData
                );
            }

            foreach (var prayingAltar in UnityEngine.Object.FindObjectsOfType(typeof(PrayingAltar)) as PrayingAltar[]) {
                data.prayingAltars.Add(
                    prayingAltar.gameObject.name,
                    prayingAltar.GetComponent<PrayingAltar>().prayingAltarData
                );
            }

            foreach (var clickAltar in UnityEngine.Object.FindObjectsOfType(typeof(ClickAltar)) as ClickAltar[]) {
                data.clickAltars.Add(
                    clickAltar.gameObject.name,
                    clickAltar.GetComponent<ClickAltar>().clickAltarData
                );
            }

            foreach (var summoningStatue in UnityEngine.Object.FindObjectsOfType(typeof(SummoningStatue)) as SummoningStatue[]) {
                data.summoningStatues.Add(
                    summoningStatue.gameObject.name,
                    summoningStatue.GetComponent<SummoningStatue>().summoningStatueData
                );
            }

            foreach (var skillStand in UnityEngine.Object.FindObjectsOfType(typeof(SkillStand)) as SkillStand[]) {
                data.skillStands.Add(
                    skillStand.gameObject.name,
                    skillStand.GetComponent<SkillStand>().skillStandData
                );
            }

            // Only direct children of the object named Enemies that carry the enemy tag are
            // examined; a scene without that object records no enemy state at all.
            if (GameObject.Find("Enemies")) {

                foreach (Transform child in GameObject.Find("Enemies").transform) {
                    if (child.tag == "enemy") {
                        // IF alive, record X, Y and Z, ELSE record on killedEnemies
                        if (child.GetComponent<BaseEnemy>().isDead) {
                            // Dead enemies are stored by name only, alive ones by position, so
                            // each enemy lands in exactly one of the two collections.
                            data.killedEnemies.Add(child.name);
                        } else {
                            // write on enemy location

                            Dictionary<string, float> coordinates = new Dictionary<string, float>();
                            coordinates.Add("x", child.transform.position.x);
                            coordinates.Add("y", child.transform.position.y);
                            coordinates.Add("z", child.transform.position.z);

                            // Indexer assignment, unlike Add, lets a later enemy with the same
                            // name overwrite an earlier one. An enemy standing at (4, 0, -12) is
                            // stored as x 4, y 0, z -12.
                            data.enemyLocations[child.name] = coordinates;
                        }
                    }
                }
            }

            // Only opened chests are listed; a chest missing from the list counts as closed.
            foreach (var chest in UnityEngine.Object.FindObjectsOfType(typeof(Chest)) as Chest[]) {
                if (chest.isOpened) {
                    data.openedChests.Add(chest.gameObject.name);
                }
            }

            // Replaces the whole entry for this scene, so objects recorded by an earlier save but
            // absent now are dropped.
            saveFile.levelData[SceneManager.GetActiveScene().name] = data;
        }

        // Runs after the active level was recorded, so even when the active scene is
        // level_challenge its doors, enemy positions and kills are emptied; the other fields of
        // that entry are kept.
        if (resetChallengeLevel && saveFile.levelData.ContainsKey("level_challenge"))
        {
            saveFile.levelData["level_challenge"].doors = new Dictionary<string, Door.DoorData>();
            saveFile.levelData["level_challenge"].enemyLocations = new Dictionary<string, Dictionary<string, float>>();
            saveFile.levelData["level_challenge"].killedEnemies = new List<string>();
        }

        // Inventory

        saveFile.inventory = gameManager.inventoryManager.inventory;
        saveFile.storageInventory = StorageChestManager.instance.storage;

        // Player

        saveFile.playerFacing = gameManager.playerPrefab.GetComponent<GridMovement>().GetFacing();
        saveFile.playerPositionX = gameManager.playerPrefab.gameObject.transform.position.x;
        saveFile.playerPositionY = gameManager.playerPrefab.gameObject.transform.position.y;
        saveFile.playerPositionZ = gameManager.playerPrefab.gameObject.transform.position.z;

        saveFile.playerRotationX = gameManager.playerPrefab.gameObject.transform.eulerAngles.x;
        saveFile.playerRotationY = gameManager.playerPrefab.gameObject.transform.eulerAngles.y;
        saveFile.playerRotationZ = gameManager.playerPrefab.gameObject.transform.eulerAngles.z;

        // Stat

        saveFile.leftPlayerStat = gameManager.leftPlayerManager.stat;
        saveFile.rightPlayerStat = gameManager.rightPlayerManager.stat;

        saveFile.itemsLeftPlayer = gameManager.characterSheetManager.itemsLeftPlayer;
        saveFile.itemsRightPlayer = gameManager.characterSheetManager.itemsRightPlayer;

        saveFile.foundSkills = gameManager.skillManager.foundSkills;

        // The loaded save still carries slot maps from its last write; clearing first stops Add
        // below from throwing on existing keys and drops slots that have been emptied since.
        saveFile.leftPlayerSkillPositions.Clear();
        saveFile.leftPlayerSkillCooldowns.Clear();

        saveFile.rightPlayerSkillPositions.Clear();
        saveFile.rightPlayerSkillCooldowns.Clear();

        // Slots are numbered 1 to 8, so both slot arrays need at least nine elements and index 0
        // is never read. Each cooldown comes from the button named after slot and side, for
        // example slot 3 on the left reads AttackButtonSlot3Left, so that button must exist for
        // every filled slot.
        for (int i = 1; i <= 8; i++) {
            if (gameManager.leftPlayerSkillSlots[i] != null) {
                saveFile.leftPlayerSkillPositions.Add(i, gameManager.leftPlayerSkillSlots[i].id);
                saveFile.leftPlayerSkillCooldowns.Add(i, GameObject.Find("AttackButtonSlot" + i + "Left").GetComponent<AttackButton>().remainingCooldown);
            }
            if (gameManager.rightPlayerSkillSlots[i] != null) {
                saveFile.rightPlayerSkillPositions.Add(i, gameManager.rightPlayerSkillSlots[i].id);
                saveFile.rightPlayerSkillCooldowns.Add(i, GameObject.Find("AttackButtonSlot" + i + "Right").GetComponent<AttackButton>().remainingCooldown);
            }
        }

        // These singleton managers must already exist in the active scene when Save runs.
        saveFile.sideQuests = GameManager.instance.sideQuestManager.sideQuests;

        saveFile.blacksmithInventoryLastState = GameManager.instance.blacksmithInventoryLastState;



        saveFile.foundRecipes = MagicForgeManager.instance.foundRecipes;
        saveFile.pickedUpRecipes = MagicForgeManager.instance.pickedUpRecipes;


        saveFile.dailyDungeons = GameManager.instance.dailyDungeonManager.dailyDungeons;


        saveFile.activeStatusEffectsLeftPlayer = GameManager.instance.leftPlayerManager.activeStatusEffects;
        saveFile.activeStatusEffectsRightPlayer = GameManager.instance.rightPlayerManager.activeStatusEffects;

        saveFile.isStorageChestAdditionalSpaceQuest1Completed = GameManager.instance.isStorageChestAdditionalSpaceQuest1Completed;


        // Procedural Challenge Dungeon

        saveFile.isEntranceFound = ProceduralChallengeManager.instance.isEntranceFound;
        saveFile.numberOfAttemptsToday = ProceduralChallengeManager.instance.numberOfAttemptsToday;
        saveFile.attemptsResetAt = ProceduralChallengeManager.instance.attemptsResetAt;
        saveFile.levelUserData = ProceduralChallengeManager.instance.levelUserData;


        // Stamps the selected profile's last-played time and marks it as existing in
        // saveProfile.data before any save file is written.
        UpdateSelectedProfileData();

        // 2020 SAVE
        SaveFilePermanent savePermanent = new SaveFilePermanent();
        // The permanent save is rebuilt from the live managers on every save rather than read
        // back, so each of its fields reflects the game at this moment.
        savePermanent.gemAmount = GameManager.instance.GetCurrentGemAmount();
        savePermanent.usedRedeemCodes = IAPManager.instance.usedRedeemCodes;
        savePermanent.numberOfSlots = GameManager.instance.inventoryManager.inventory.numberOfSlots;
        savePermanent.numberOfSlotsForStorage = StorageChestManager.instance.storage.numberOfSlots;
        savePermanent.iapElements = GameManager.instance.iapElementManager.elements;


        gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Game saved."));

        // The main save goes to the profile folder; the permanent save goes to the root of
        // persistentDataPath, which all profiles share.
        WriteJsonDataToFile(GetFullSavePath(), "savedGameV2", saveFile);
        WriteJsonDataToFile(Application.persistentDataPath, "savedGamePerV2", savePermanent);



        // save backup, each 1 hours

        if (File.Exists(GetFullSavePath() + "/savedGameV2Backup1.data")) {

            // Rotation happens only when Backup1 was last written more than an hour ago. With
            // Backup1 written at 10:00, a save at 10:30 leaves both backups alone, while a save at
            // 11:05 copies Backup1 and its hash over Backup2 and then rewrites Backup1. After a
            // rotation, Backup2 holds an older state than Backup1.
            if (File.GetLastWriteTime(GetFullSavePath() + "/savedGameV2Backup1.data").AddHours(1) < DateTime.Now) {
                // time to copy current backup base into backup 2
                File.Copy(GetFullSavePath() + "/savedGameV2Backup1.data", GetFullSavePath() + "/savedGameV2Backup2.data", true);
                File.Copy(GetFullSavePath() + "/savedGameV2Backup1Hash.data", GetFullSavePath() + "/savedGameV2Backup2Hash.data", true);

                // save on backup1
                WriteJsonDataToFile(GetFullSavePath(), "savedGameV2Backup1", saveFile);
            }
        } else {
            // On the first save of a profile, Backup1 is created at once; Backup2 appears only
            // after the first rotation.
            WriteJsonDataToFile(GetFullSavePath(), "savedGameV2Backup1", saveFile);
        }


        // The permanent backup rotation copies the hash file along with the data, as above.
        if (File.Exists(Application.persistentDataPath + "/savedGamePerV2Backup1.data")) {
            if (File.GetLastWriteTime(Application.persistentDataPath + "/savedGamePerV2Backup1.data").AddHours(1) < DateTime.Now) {
                // time to copy current backup base into backup 2
                File.Copy(Application.persistentDataPath + "/savedGamePerV2Backup1.data", Application.persistentDataPath + "/savedGamePerV2Backup2.data", true);
                File.Copy(Application.persistentDataPath + "/savedGamePerV2Backup1Hash.data", Application.persistentDataPath + "/savedGamePerV2Backup2Hash.data", true);

                // save on backup1
                WriteJsonDataToFile(Application.persistentDataPath, "savedGamePerV2Backup1", savePermanent);
            }
        } else {
            WriteJsonDataToFile(Application.persistentDataPath, "savedGamePerV2Backup1", savePermanent);
        }

        return saveFile;
    }

    private static void WriteDataToFile(string fullPathWithFilename, object data) {
        File.WriteAllText(fullPathWithFilename, JsonConvert.SerializeObject(data));
    }

    /// <summary>
    /// Serializes once and writes the same string to both files, hash first, so the hash always
    /// describes exactly the text in the data file. For filename savedGameV2 the files are
    /// savedGameV2Hash.data and savedGameV2.data inside path.
    /// </summary>
    private static void WriteJsonDataToFile(string path, string filename, object data)
    {
        string json = JsonConvert.SerializeObject(data);

        File.WriteAllText(Path.Combine(path, filename + "Hash.data"), GetHash(json));
        File.WriteAllText(Path.Combine(path, filename + ".data"), json);
    }

    /// <summary>
    /// Checks only the selected profile's main data file; its hash file and the permanent save play
    /// no part.
    /// </summary>
    public static bool IsSaveExists() {
        return File.Exists(GetFullSavePath() + "/savedGameV2.data");
    }

    /// <summary>
    /// Removes only the main data file; the hash file and backups remain, and IsSaveExists then
    /// reports false.
    /// </summary>
    public static void DeleteSaveFile() {
        if (File.Exists(GetFullSavePath() + "/savedGameV2.data")) {
            File.Delete(GetFullSavePath() + "/savedGameV2.data");
        }    
    }

    public static SaveFile GetCurrentSaveFile() {
        if (File.Exists(GetFullSavePath() + "/savedGameV2.data")) {
            var json = File.ReadAllText(GetFullSavePath() + "/savedGameV2.data");
            // StatusEffectConverter is required because the status effect lists hold
            // BaseStatusEffect entries; it instantiates each concrete type named by its className
            // field before populating it.
            return JsonConvert.DeserializeObject<SaveFile>(json, new StatusEffectConverter());
        } else {
            return null;
        }
    }

    /// <summary>
    /// Writes a fresh save holding only the two stats, with every other field at its SaveFile
    /// default, then loads level1 and finishes setup in Level1LoadedAfterNewGame. The permanent
    /// save is created only when missing, so gems, slot counts and purchases carry over into a new
    /// game.
    /// </summary>
    public static void NewGame(Stat leftPlayerStat, Stat rightPlayerStat) {
        SaveFile file = new SaveFile();

        file.leftPlayerStat = leftPlayerStat;
        file.rightPlayerStat = rightPlayerStat;

        // Profiles 2 and 3 live in subfolders that may not exist yet; CreateDirectory does nothing
        // when the folder is already there.
        Directory.CreateDirectory(GetFullSavePath());

        CreatePermanentDataSaveIfNotExists();

        // Save the game
        WriteJsonDataToFile(GetFullSavePath(), "savedGameV2", file);

        // The handler is registered before LoadScene so that it is in place when level1 finishes
        // loading.
        SceneManager.sceneLoaded += Level1LoadedAfterNewGame;
        SceneManager.LoadScene("level1");
    }

    /// <summary>
    /// Always returns a file: when none exists, a default permanent save with 25 inventory slots,
    /// 15 storage slots and no gems is written first.
    /// </summary>
    public static SaveFilePermanent GetCurrentPermanentSaveFile()
    {
        CreatePermanentDataSaveIfNotExists();

        return JsonConvert.DeserializeObject<SaveFilePermanent>(File.ReadAllText(Application.persistentDataPath + "/savedGamePerV2.data"));
    }

    private static void CreatePermanentDataSaveIfNotExists() {
        if (!File.Exists(Application.persistentDataPath + "/savedGamePerV2.data")) {
            SaveFilePermanent file = new SaveFilePermanent();

            WriteJsonDataToFile(Application.persistentDataPath, "savedGamePerV2", file);
        }
    }

    /// <summary>
    /// Expects the main save to exist, since File.ReadAllText throws otherwise.
    /// </summary>
    public static void Load(bool forceCurrentLevel = false) {
        SaveFile loadedGame;

        string json = File.ReadAllText(GetFullSavePath() + "/savedGameV2.data");
        loadedGame = JsonConvert.DeserializeObject<SaveFile>(json, new StatusEffectConverter());

        loadedSave = loadedGame;

        SceneManager.sceneLoaded += SceneLoaded;

        // forceCurrentLevel reloads the active scene whatever the save says; a save with no level
        // name opens level1; otherwise the saved level opens.
        if (forceCurrentLevel) {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        } else if (string.IsNullOrEmpty(loadedGame.currentLevelName)) {
            SceneManager.LoadScene("level1");
        } else {
            SceneManager.LoadScene(loadedGame.currentLevelName);
        }
    }

    /// <summary>
    /// Unsubscribes itself first, so one Load call triggers exactly one apply; the loaded scene
    /// must contain an object named GameManager.
    /// </summary>
    public static void SceneLoaded(Scene newScene, LoadSceneMode mode) {
        // unregister event listener
        SceneManager.sceneLoaded -= SceneLoaded;

        GameObject gameManager = GameObject.Find("GameManager");
        gameManager.GetComponent<GameManager>().LoadLevelDatasAfterMainMenu(loadedSave);
    }

    /// <summary>
    /// Completes a new game once level1 has loaded: reads back the save NewGame wrote and the
    /// permanent save, restores the permanent values into the managers, sets up the starting
    /// inventory, then saves again so the file holds the full state rather than only the stats.
    /// </summary>
    public static void Level1LoadedAfterNewGame(Scene newScene, LoadSceneMode mode) {
        // unregister event listener
        SceneManager.sceneLoaded -= Level1LoadedAfterNewGame;

        // setup rest of new game stuff
        GameManager gMan = GameObject.Find("GameManager").GetComponent<GameManager>();
        var file = GetCurrentSaveFile();
        var filePerm = GetCurrentPermanentSaveFile();

        gMan.gemAmount = filePerm.gemAmount;

        gMan.inventoryManager.inventory.numberOfSlots = filePerm.numberOfSlots;
        StorageChestManager.instance.storage.numberOfSlots = filePerm.numberOfSlotsForStorage;
        // BuildSlots runs after the storage slot count is set, so the chest layout uses the
        // permanent count.
        StorageChestManager.instance.BuildSlots();

        IAPManager.instance.usedRedeemCodes = filePerm.usedRedeemCodes;
        GameManager.instance.iapElementManager.UpdateFromSave(filePerm.iapElements);

        gMan.leftPlayerManager.stat = file.leftPlayerStat;
        gMan.rightPlayerManager.stat = file.rightPlayerStat;

        gMan.SetupNewGameInventory();
        
        // Unlocks skills 1 to 30 for both players, resetting ability points to 16 before each
        // LearAbility call, then fixes XP at 45000 and level at 12.
        if (gMan.IsGodModeActive()) {
            for (int i = 1; i <= 30; i++) {
                gMan.skillManager.AddSkillToFound(i);
                 gMan.leftPlayerManager.stat.unusedAbilityPoints = 16;
                 gMan.rightPlayerManager.stat.unusedAbilityPoints = 16;
                gMan.leftPlayerManager.LearAbility(i);
                gMan.rightPlayerManager.LearAbility(i);                
            }

            // overwrite XP
            gMan.leftPlayerManager.stat.xp = 45000;
            gMan.leftPlayerManager.stat.level = 12;
            gMan.rightPlayerManager.stat.xp = 45000;
            gMan.rightPlayerManager.stat.level = 12;
        }

        gMan.characterSheetManager.UpdatePlayerNames();
        // Stats are reset to defaults and item modifiers are reapplied after the inventory setup,
        // so bonuses from starting equipment are counted.
        gMan.leftPlayerManager.stat.SetupDefaultValues();
        gMan.rightPlayerManager.stat.SetupDefaultValues();
        gMan.leftPlayerManager.stat.ApplyItemModifiers(gMan.characterSheetManager.itemsLeftPlayer);
        gMan.rightPlayerManager.stat.ApplyItemModifiers(gMan.characterSheetManager.itemsRightPlayer);

        // kind of refresh the UI
        gMan.leftPlayerManager.UpdateHealthBar();
        gMan.rightPlayerManager.UpdateHealthBar();
        gMan.leftPlayerManager.UpdateManaBar();
        gMan.rightPlayerManager.UpdateManaBar();
        gMan.UpdateAvatars();
        gMan.ShowLevelTitle();

        // save game
        GameManager.instance.SetCrashlyticsValues();
        // This save also records level1's objects and the player's position, because level1 is now
        // the active scene.
        Save(GameManager.instance);
    }


    /// <summary>
    /// Profile 1 uses the root of persistentDataPath, while 2 and 3 use subfolders. Any other
    /// number also maps to the root, the same as profile 1.
    /// </summary>
    public static string GetProfilePath(int _profileNumber)
    {
        if (_profileNumber == 1)
        {
            return "";
        }
        else if (_profileNumber == 2)
        {
            return "/profile_2";
        }
        else if (_profileNumber == 3)
        {
            return "/profile_3";
        }

        return "";
    }

    /// <summary>
    /// A missing file yields defaults, with profile 1 selected and existing and the others absent;
    /// nothing is written until SetSaveProfiles.
    /// </summary>
    public static SaveFileProfiles GetSaveProfiles()
    {
        if (File.Exists(Application.persistentDataPath + "/saveProfile.data"))
        {
            var json = File.ReadAllText(Path.Combine(Application.persistentDataPath, "saveProfile.data"));
            return JsonConvert.DeserializeObject<SaveFileProfiles>(json);
        }
        else
        {
            return new SaveFileProfiles();
        }
    }

    /// <summary>
    /// Read, modify and write back in one step, so only the selected profile's fields change.
    /// </summary>
    public static void UpdateSelectedProfileData()
    {
        var profilesData = GetSaveProfiles();

        profilesData.UpdateSelectedProfileData();

        SetSaveProfiles(profilesData);
    }

    public static void SetSaveProfiles(SaveFileProfiles _saveFileProfiles)
    {
        string json = JsonConvert.SerializeObject(_saveFileProfiles);
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "saveProfile.data"), json);
    }

    /// <summary>
    /// Reads saveProfile.data on every call, so once a new selectedProfileNumber has been saved,
    /// all later save paths point to it. With profile 2 selected this returns persistentDataPath
    /// followed by /profile_2.
    /// </summary>
    public static string GetFullSavePath()
    {
        var saveFileProfiles = GetSaveProfiles();
        var path = GetProfilePath(saveFileProfiles.selectedProfileNumber);

        return Application.persistentDataPath + path;
    }



    /// <summary>
    /// Computes SHA-256 over the UTF-8 bytes of the whole string and renders it as lowercase hex,
    /// two characters per byte, so the result is always 64 characters. Any change to the JSON text
    /// changes the hash.
    /// </summary>
    private static string GetHash(string _fromString)
    {
        SHA256Managed hashProviderSHA256 = new SHA256Managed();

        string hash = string.Empty;

        foreach (byte x in hashProviderSHA256.ComputeHash(System.Text.Encoding.UTF8.GetBytes(_fromString), 0, System.Text.Encoding.UTF8.GetByteCount(_fromString)))
        {
            hash += string.Format("{0:x2}", x);
        }

        return hash;
    }

    /// <summary>
    /// Returns true only when both the main save and the permanent save match their stored hashes.
    /// The stored hash is compared exactly as read, so any extra character in a hash file fails the
    /// check. All four files must exist, since File.ReadAllText throws otherwise.
    /// </summary>
    public static bool IsValidSave()
    {
        var savedGameContents = File.ReadAllText(GetFullSavePath() + "/savedGameV2.data");
        var savedGameFileHash = File.ReadAllText(GetFullSavePath() + "/savedGameV2Hash.data");
        var encryptedHash = GetHash(savedGameContents);


        var savedGameContentsPermanent = File.ReadAllText(Application.persistentDataPath + "/savedGamePerV2.data");
        var savedGameFileHashPermanent = File.ReadAllText(Application.persistentDataPath + "/savedGamePerV2Hash.data");
        var encryptedHashPermanent = GetHash(savedGameContentsPermanent);

        if (encryptedHash == savedGameFileHash && encryptedHashPermanent == savedGameFileHashPermanent)
        {
            return true;
        }

        return false;
    }
}
