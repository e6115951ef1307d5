using System;
using System.Collections.Generic;

/// <summary>
/// Root of the per-profile save, serialized as a whole by Newtonsoft.Json into savedGameV2.data
/// under the selected profile's folder. Fields with initializers keep those defaults when a key is
/// absent from the JSON.
/// </summary>
[System.Serializable]
public class SaveFile
{
    // FILE VERSION please update this value when revision the save file
    public int fileVersion = 1; // version: 1, Dec. 13, 2020

    // ITEM and INVENTORY
    public ItemManager itemManager;
    public Inventory inventory;
    public Inventory storageInventory;

    // STAT
    public Stat leftPlayerStat;
    public Stat rightPlayerStat;

    /// <summary>
    /// Gems shown to the player are taken from the permanent file on a new game, so this copy is
    /// not the source the new-game path reads.
    /// </summary>
    public int gemAmount;

    // LEVEL
    public string currentLevelName;
    public int playerFacing;
    public Single playerPositionX;
    public Single playerPositionY;
    public Single playerPositionZ;
    public Single playerRotationX;
    public Single playerRotationY;
    public Single playerRotationZ;

    /// <summary>
    /// Skill ids the party has discovered, assigned by reference from the skill manager at save
    /// time.
    /// </summary>
    public List<int> foundSkills = new List<int>();
    /// <summary>
    /// Keys are action-bar slots 1 to 8, values are skill ids; only occupied slots appear, so a
    /// missing key means an empty slot.
    /// </summary>
    public Dictionary<int, int> leftPlayerSkillPositions = new Dictionary<int, int>();
    public Dictionary<int, int> rightPlayerSkillPositions = new Dictionary<int, int>();
    /// <summary>
    /// Remaining cooldown per occupied slot, keyed the same way as the matching positions
    /// dictionary.
    /// </summary>
    public Dictionary<int, float> leftPlayerSkillCooldowns = new Dictionary<int, float>();
    public Dictionary<int, float> rightPlayerSkillCooldowns = new Dictionary<int, float>();

    // Vendors
    public BaseNpc.NpcData npcDataBlacksmith;
    public BaseNpc.NpcData npcGuardAtLevel3;
    public BaseNpc.NpcData npcGuardAtLevel1;
    public BaseNpc.NpcData npcGuardAtLevel9;

    public BaseNpc.NpcData luckyChestVendor;

    // player items
    public Dictionary<CharacterSheetManager.SlotId, Item> itemsLeftPlayer = new Dictionary<CharacterSheetManager.SlotId, Item>();
    public Dictionary<CharacterSheetManager.SlotId, Item> itemsRightPlayer = new Dictionary<CharacterSheetManager.SlotId, Item>();

    /// <summary>
    /// Keyed by scene name; each entry is replaced whole when the player saves inside that scene,
    /// and scenes never visited have no entry.
    /// </summary>
    public Dictionary<string, LevelData> levelData = new Dictionary<string, LevelData>();

    // ITEM DATABASE
    public List<int> foundDiaryEntries = new List<int>();
    public List<int> foundNotes = new List<int>();
    /// <summary>
    /// Pickups are tracked apart from discoveries because some notes or maps sit in the scene
    /// without going through Find Item.
    /// </summary>
    public List<int> pickedUpNotes = new List<int>(); // some notes or maps can be in scene but not picked up via Find Item - like Jarriev's Note (level3 under pot)
    public List<string> foundMaps = new List<string>();
    public List<string> pickedUpMaps = new List<string>();
    public List<int> foundArtifacts = new List<int>();
    public List<SideQuest> sideQuests = new List<SideQuest>();

    public Inventory balcksmithInventory;
    public int blacksmithInventoryLastState;

    public List<int> foundRecipes = new List<int>();
    public List<int> pickedUpRecipes = new List<int>();

    public List<DailyDungeon> dailyDungeons = new List<DailyDungeon>();

    public bool isStorageChestAdditionalSpaceQuest1Completed;

    /// <summary>
    /// Elements are abstract status effects; they are rebuilt on load through the class name stored
    /// with each object, so renaming or moving an effect class breaks old saves.
    /// </summary>
    public List<BaseStatusEffect> activeStatusEffectsLeftPlayer = new List<BaseStatusEffect>();
    public List<BaseStatusEffect> activeStatusEffectsRightPlayer = new List<BaseStatusEffect>();

    // Procedural Challenge Dungeon
    public bool isEntranceFound;
    public int numberOfAttemptsToday;
    /// <summary>
    /// MinValue marks that no reset time has been set yet.
    /// </summary>
    public DateTime attemptsResetAt = DateTime.MinValue;
    public List<ProceduralLevelUserData> levelUserData = new List<ProceduralLevelUserData>(); // generated procedural level's data  When entrance is not found
}

/// <summary>
/// Data kept across profiles and new games, stored at the root of persistent data rather than in a
/// profile folder.
/// </summary>
[System.Serializable]
public class SaveFilePermanent
{
    // FILE VERSION please update this value when revision the save file
    public int fileVersion = 1; // version: 1, Dec. 13, 2020
    public int gemAmount;
    public List<string> usedRedeemCodes = new List<string>();
    /// <summary>
    /// Inventory and storage sizes live here so that slots bought in one game carry into a new one.
    /// </summary>
    public int numberOfSlots = 25;
    public int numberOfSlotsForStorage = 15;
    public List<IAPElement> iapElements = new List<IAPElement>();
}

/// <summary>
/// Index of the three profile slots, stored in saveProfile.data; the selected number decides which
/// folder every other save path points to.
/// </summary>
[System.Serializable]
public class SaveFileProfiles
{
    // FILE VERSION please update this value when revision the save file
    public int fileVersion = 1; // version: 1, Dec. 13, 2020
    /// <summary>
    /// Only 1, 2 and 3 are recognised; any other number falls back to the root folder, the same
    /// place profile 1 uses.
    /// </summary>
    public int selectedProfileNumber = 1;
    public bool isProfile1Exists = true;
    public bool isProfile2Exists = false;
    public bool isProfile3Exists = false;

    public DateTime profile1LastPlayedDateTime = DateTime.MinValue; 
    public DateTime profile2LastPlayedDateTime = DateTime.MinValue;
    public DateTime profile3LastPlayedDateTime = DateTime.MinValue;
    public DateTime lastRateAskedAt = DateTime.MinValue;

    public bool isRated;

    /// <summary>
    /// Stamps local time on the selected profile and marks it as existing; a number outside 1 to 3
    /// changes nothing.
    /// </summary>
    public void UpdateSelectedProfileData()
    {
        if (selectedProfileNumber == 1)
        {
            profile1LastPlayedDateTime = DateTime.Now;
            isProfile1Exists = true;
        }

        if (selectedProfileNumber == 2)
        {
            profile2LastPlayedDateTime = DateTime.Now;
            isProfile2Exists = true;
        }

        if (selectedProfileNumber == 3)
        {
            profile3LastPlayedDateTime = DateTime.Now;
            isProfile3Exists = true;
        }
    }
}

/// <summary>
/// Base for converters that pick the concrete type from the JSON before filling it in, so abstract
/// or polymorphic members can be read back.
/// </summary>
public abstract class JsonCreationConverter<T> : Newtonsoft.Json.JsonConverter
{
    /// <summary>
    /// Create an instance of objectType, based properties in the JSON object
    /// </summary>
    /// <param name="objectType">type of object expected</param>
    /// <param name="jObject">
    /// contents of JSON object that will be deserialized
    /// </param>
    protected abstract T Create(Type objectType, Newtonsoft.Json.Linq.JObject jObject);

    public override bool CanConvert(Type objectType)
    {
        // Matches the declared type exactly, so list elements typed as the base class hit this
        // converter while subclasses met by their own type do not.
        return typeof(T) == objectType;
    }

    public override object ReadJson(Newtonsoft.Json.JsonReader reader,
                                 Type objectType,
                                 object existingValue,
                                 Newtonsoft.Json.JsonSerializer serializer)
    {
        // Malformed JSON turns into null here rather than aborting the whole file; a type lookup
        // failure is a different exception and still propagates.
        try
        {
            // Load JObject from stream
            Newtonsoft.Json.Linq.JObject jObject = Newtonsoft.Json.Linq.JObject.Load(reader);

            // Create target object based on JObject
            T target = Create(objectType, jObject);

            // Populate the object properties
            serializer.Populate(jObject.CreateReader(), target);

            return target;
        } catch (Newtonsoft.Json.JsonReaderException) {
            return null;
        }

    }

    public override void WriteJson(Newtonsoft.Json.JsonWriter writer,
                       object value,
                       Newtonsoft.Json.JsonSerializer serializer)
    {
        // Writing falls back to the default serializer, because CanWrite keeps its default of true
        // only to throw if ever called directly.
        throw new NotSupportedException();
    }
}

public class StatusEffectConverter : JsonCreationConverter<BaseStatusEffect>
{
    /// <summary>
    /// Needs a className property holding a type name that Type.GetType can resolve, which means a
    /// name it can find in the calling assembly or one that is assembly-qualified.
    /// </summary>
    protected override BaseStatusEffect Create(Type objectType, Newtonsoft.Json.Linq.JObject jObject)
    {
        string className = (string)jObject["className"];
        // A missing className yields null here and is reported by the check below.
        Type type = Type.GetType(className);

        // Anything that is not a concrete BaseStatusEffect subclass is rejected, so the JSON
        // cannot make the loader build an arbitrary type.
        if (type == null || type.IsAbstract || !typeof(BaseStatusEffect).IsAssignableFrom(type))
        {
            throw new Newtonsoft.Json.JsonSerializationException("Unknown status effect type: " + className);
        }

        // Requires a public parameterless constructor on every effect class.
        return (BaseStatusEffect)Activator.CreateInstance(type);
    }
}
