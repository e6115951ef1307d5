/*
 * Fills a dictionary of fixed items keyed by id in the constructor, and a table from level id to
 * map scroll id. Every public lookup goes through Copy, so callers never hold a stored instance.
 * GenerateItemForLevel builds new equipment from a level, a rarity and a type, reading the
 * rarity-indexed tables for stats, price and name prefix. The drop and gold methods build on it.
 * All randomness comes from UnityEngine.Random.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The item database, built once in the constructor, and the generator of random gear, drops and
/// gold. Database lookups hand out a fresh copy on every call, because forge recipes change the
/// items they are given in place.
/// </summary>
public class ItemManager
{
    /// <summary>
    /// Map scrolls take 40001 to 40016, one per entry of mapLevelIds. Notes take 41001 to 41011,
    /// recipes 42001 to 42017, and the id scan for socket gems runs from 60000 to 60022.
    /// </summary>
    private const int FIRST_MAP_ITEM_ID = 40001;
    private const int NOTE_ITEM_BASE_ID = 41000;
    private const int RECIPE_ITEM_BASE_ID = 42000;
    private const int NOTE_COUNT = 11;
    private const int FIRST_SOCKET_GEM_ID = 60000;
    private const int LAST_SOCKET_GEM_ID = 60022;

    /// <summary>
    /// Add uses Dictionary.Add, so an id registered twice throws an ArgumentException inside the
    /// constructor.
    /// </summary>
    private Dictionary<int, Item> items = new Dictionary<int, Item>();
    private Dictionary<string, int> mapItemIds = new Dictionary<string, int>();

    /// <summary>
    /// A null type is drawn uniformly from these. Each entry needs a key in generatedNames and
    /// imagesByType, or generation throws a KeyNotFoundException.
    /// </summary>
    private static readonly Item.ItemType[] equipmentTypes =
    {
        Item.ItemType.WEAPON,
        Item.ItemType.HAT,
        Item.ItemType.ARMOR,
        Item.ItemType.BOOTS,
        Item.ItemType.RING,
        Item.ItemType.NECKLACE,
        Item.ItemType.SHIELD,
        Item.ItemType.CLOAK,
        Item.ItemType.BELT,
        Item.ItemType.GLOVES,
        Item.ItemType.BRACERS
    };

    // Indexed by (int) Item.Rarity, POOR to RELIC.
    private static readonly float[] rarityStatMultipliers = { 0.8f, 1f, 1.2f, 1.45f, 1.75f, 2.1f, 2.6f };
    /// <summary>
    /// Indexed like the stat multipliers. For example, a rare piece uses 3.5 and a relic piece uses
    /// 16.
    /// </summary>
    private static readonly float[] rarityPriceMultipliers = { 0.5f, 1f, 2f, 3.5f, 6f, 10f, 16f };
    /// <summary>
    /// The empty common prefix leaves a leading space that Trim removes, giving "Sword" rather than
    /// " Sword".
    /// </summary>
    private static readonly string[] rarityNamePrefixes = { "Worn", "", "Fine", "Superior", "Exalted", "Mythic", "Ancient" };
    private static readonly string[] gemNamePrefixes = { "Cracked", "", "Fine", "Polished", "Radiant", "Perfect", "Relic" };
    /// <summary>
    /// The sell value of a socket gem by rarity index, e.g. 100 for an uncommon gem.
    /// </summary>
    private static readonly int[] gemSellValues = { 25, 50, 100, 200, 400, 800, 1600 };

    // Level ids of LevelManager that can have a map scroll, in the order of their item ids.
    private static readonly string[] mapLevelIds =
    {
        "level1", "level2", "level3", "level4", "level5", "level_challenge", "level_donations",
        "level6", "level7", "level8", "level9", "level10", "level11", "level12Boss",
        "daily_dungeon_1", "daily_dungeon_2"
    };

    // Recipe ids 1 to 17, as set in the recipe classes.
    private static readonly string[] recipeNames =
    {
        "Four to One", "Health Potion", "Small Health Potion", "Stat Upgrade", "Tier Upgrade",
        "Large Double Experience Potion", "Large Haste Potion", "Relic Creator", "Chitin Stone",
        "Kurewan Rune", "Air Element Orb", "Wave of Renewal", "Salvage", "Gemstone Insert",
        "Gemstone Upgrade", "Socket Creator", "Gemstone Remove"
    };

    /// <summary>
    /// One noun is drawn uniformly from the type's array for each generated name.
    /// </summary>
    private Dictionary<Item.ItemType, string[]> generatedNames = new Dictionary<Item.ItemType, string[]>()
    {
        { Item.ItemType.WEAPON, new[] { "Sword", "Axe", "Mace", "Dagger", "Staff" } },
        { Item.ItemType.HAT, new[] { "Helmet", "Hood", "Cap" } },
        { Item.ItemType.ARMOR, new[] { "Breastplate", "Robe", "Jerkin" } },
        { Item.ItemType.BOOTS, new[] { "Boots", "Greaves" } },
        { Item.ItemType.RING, new[] { "Ring", "Band" } },
        { Item.ItemType.NECKLACE, new[] { "Amulet", "Pendant" } },
        { Item.ItemType.SHIELD, new[] { "Shield", "Buckler" } },
        { Item.ItemType.CLOAK, new[] { "Cloak", "Mantle" } },
        { Item.ItemType.BELT, new[] { "Belt", "Girdle" } },
        { Item.ItemType.GLOVES, new[] { "Gloves", "Gauntlets" } },
        { Item.ItemType.BRACERS, new[] { "Bracers", "Vambraces" } }
    };

    // The art is missing, so the sprite names are plain placeholders.
    private List<string> weaponImages = new List<string> { "weapon_1", "weapon_2", "weapon_3", "weapon_4", "weapon_5", "weapon_6" };
    private List<string> hatImages = new List<string> { "hat_1", "hat_2", "hat_3", "hat_4" };
    private List<string> chestImages = new List<string> { "chest_1", "chest_2", "chest_3", "chest_4" };
    private List<string> bootsImages = new List<string> { "boots_1", "boots_2", "boots_3" };
    private List<string> ringImages = new List<string> { "ring_1", "ring_2", "ring_3" };
    private List<string> necklaceImages = new List<string> { "necklace_1", "necklace_2", "necklace_3" };
    private List<string> shieldImages = new List<string> { "shield_1", "shield_2", "shield_3" };
    private List<string> cloakImages = new List<string> { "cloak_1", "cloak_2" };
    private List<string> beltImages = new List<string> { "belt_1", "belt_2" };
    private List<string> glovesImages = new List<string> { "gloves_1", "gloves_2" };
    private List<string> bracersImages = new List<string> { "bracers_1", "bracers_2" };

    /// <summary>
    /// Built in the constructor because a C# field initializer cannot refer to other instance
    /// fields such as weaponImages.
    /// </summary>
    private Dictionary<Item.ItemType, List<string>> imagesByType;

    public ItemManager()
    {
        imagesByType = new Dictionary<Item.ItemType, List<string>>()
        {
            { Item.ItemType.WEAPON, weaponImages },
            { Item.ItemType.HAT, hatImages },
            { Item.ItemType.ARMOR, chestImages },
            { Item.ItemType.BOOTS, bootsImages },
            { Item.ItemType.RING, ringImages },
            { Item.ItemType.NECKLACE, necklaceImages },
            { Item.ItemType.SHIELD, shieldImages },
            { Item.ItemType.CLOAK, cloakImages },
            { Item.ItemType.BELT, beltImages },
            { Item.ItemType.GLOVES, glovesImages },
            { Item.ItemType.BRACERS, bracersImages }
        };

        // The order only matters for ids; every id across these calls must be distinct.
        AddConsumables();
        AddStarterGear();
        AddKeys();
        AddMonsterParts();
        AddSideQuestRewards();
        AddForgeItems();
        AddSpecialItems();
        AddSocketGems();
        AddScrolls();
    }

    /// <summary>
    /// Null for an id the database does not hold, e.g. 0, the id of every generated item.
    /// </summary>
    public Item GetItemById(int id)
    {
        Item item;
        if (!items.TryGetValue(id, out item))
        {
            return null;
        }

        // Returns a copy, so changing the result never alters the database entry.
        return Copy(item);
    }

    public List<Item> GetItemsByIds(List<int> ids)
    {
        // The result has the same length and order as ids; an unknown id gives a null entry
        // instead of being skipped.
        List<Item> result = new List<Item>();
        foreach (int id in ids)
        {
            result.Add(GetItemById(id));
        }

        return result;
    }

    /// <summary>
    /// A null rarity is rolled and a null type is one of the eleven equipment types. withSockets
    /// lets the piece roll up to three gem sockets (more likely and more of them on better
    /// rarities); guaranteedSocket makes sure it has at least one.
    /// </summary>
    public Item GenerateItemForLevel(int level, Item.Rarity? rarity = null, Item.ItemType? type = null, bool withSockets = false, bool guaranteedSocket = false)
    {
        if (level < 1)
        {
            // A level of 0 or less is generated as level 1.
            level = 1;
        }

        // Only an explicit argument can give RELIC, because RollRarity never returns it.
        Item.Rarity itemRarity = rarity ?? RollRarity();
        Item.ItemType itemType = type ?? equipmentTypes[Random.Range(0, equipmentTypes.Length)];
        float multiplier = rarityStatMultipliers[(int)itemRarity];

        Item item = new Item();
        // Id 0 is never a database key, so GetItemById cannot resolve a generated item.
        item.id = 0;
        item.isGenerated = true;
        item.isStackable = false;
        item.level = level;
        item.rarity = itemRarity;
        item.itemType = itemType;
        item.image = PickImage(itemType);
        item.name = GetGeneratedName(itemType, itemRarity);

        bool isJewellery = itemType == Item.ItemType.RING || itemType == Item.ItemType.NECKLACE;
        if (itemType == Item.ItemType.WEAPON)
        {
            // Level 5 common: baseDamage is 18, damageMin is 14 plus -1 to 1 (13 to 15), and
            // damageMax adds max(2, 9) plus 0 to 2. A common 14 gives 23 to 25.
            float baseDamage = (3 + level * 3) * multiplier;
            item.damageMin = Math.Max(1, (int)(baseDamage * 0.8f) + Random.Range(-1, 2));
            item.damageMax = item.damageMin + Math.Max(2, (int)(baseDamage * 0.5f)) + Random.Range(0, 3);
        }
        else if (!isJewellery)
        {
            // Level 5 rare armor: (2 + 10) × 1.5 × 1.45 = 26.1, truncated to 26. Weapons and
            // jewellery get no defense here.
            item.defense = Math.Max(1, (int)((2 + level * 2) * GetDefenseFactor(itemType) * multiplier));
        }

        // Rings and necklaces live on their stats; other pieces gain bonus stats from uncommon up.
        int statCount = Math.Max(0, (int)itemRarity - 1);
        if (isJewellery)
        {
            // A rare ring gets 4 stats at 1.5 times the rarity multiplier. A rare armor gets 2 and
            // a common one none.
            statCount = (int)itemRarity + 1;
        }
        AddRandomStats(item, statCount, isJewellery ? multiplier * 1.5f : multiplier);

        // Sockets are rolled after the stats, and guaranteedSocket applies even when withSockets
        // is false.
        item.numberOfSockets = RollNumberOfSockets(itemRarity, withSockets, guaranteedSocket);
        // Level 3 rare: (10 + 18) × 3.5 = 98.
        item.sellValue = Math.Max(1, (int)((10 + level * 6) * rarityPriceMultipliers[(int)itemRarity]));

        return item;
    }

    public List<Item> GenerateRandomDropsForLevel(int level)
    {
        // The rarity is rolled once and applies only to the first piece.
        return GenerateRandomDropsForLevel(level, RollRarity());
    }

    /// <summary>
    /// One piece of the given rarity; one time in five a second piece with a rarity of its own.
    /// </summary>
    public List<Item> GenerateRandomDropsForLevel(int level, Item.Rarity rarity)
    {
        List<Item> drops = new List<Item>();
        drops.Add(GenerateItemForLevel(level, rarity));

        // Range(0, 100) is below 20 one time in five. The extra piece rolls both its rarity and
        // its type.
        if (Random.Range(0, 100) < 20)
        {
            drops.Add(GenerateItemForLevel(level));
        }

        return drops;
    }

    /// <summary>
    /// Chest gold: 8 to 15 gold per level.
    /// </summary>
    public int GenerateRandomGoldForLevel(int level)
    {
        if (level < 1)
        {
            level = 1;
        }

        // The int Range excludes its upper bound, hence the +1. For example, level 2 gives 16 to
        // 30.
        return Random.Range(level * 8, level * 15 + 1);
    }

    /// <summary>
    /// Gold of a breakable: 2 to 5 gold per level, never 0.
    /// </summary>
    public int GetGoldForLevel(int level)
    {
        if (level < 1)
        {
            level = 1;
        }

        // Level 1 gives 2 to 5; any lower level is clamped first, so the result is at least 2.
        return Random.Range(level * 2, level * 5 + 1);
    }

    public List<string> GetWeaponImages()
    {
        // Each getter returns a new list, so callers cannot change the pools that PickImage draws
        // from.
        return new List<string>(weaponImages);
    }

    public List<string> GetHatImages()
    {
        return new List<string>(hatImages);
    }

    public List<string> GetChestImages()
    {
        return new List<string>(chestImages);
    }

    public List<string> GetBootsImages()
    {
        return new List<string>(bootsImages);
    }

    public List<string> GetRingImages()
    {
        return new List<string>(ringImages);
    }

    public List<string> GetNecklaceImages()
    {
        return new List<string>(necklaceImages);
    }

    public List<string> GetShieldImages()
    {
        return new List<string>(shieldImages);
    }

    /// <summary>
    /// The map scroll of a level id; null for a level without one.
    /// </summary>
    public Item GetMapItem(string mapId)
    {
        int id;
        // An unknown level id gives null. A null mapId throws from the dictionary lookup.
        if (!mapItemIds.TryGetValue(mapId, out id))
        {
            return null;
        }

        return GetItemById(id);
    }

    /// <summary>
    /// Note ids are 1 to 11; null for any other.
    /// </summary>
    public Item GetNoteItem(int noteId)
    {
        if (noteId < 1 || noteId > NOTE_COUNT)
        {
            return null;
        }

        // Note 3 maps to id 41003.
        return GetItemById(NOTE_ITEM_BASE_ID + noteId);
    }

    /// <summary>
    /// Recipe ids are 1 to 17; null for any other.
    /// </summary>
    public Item GetRecipeItem(int recipeId)
    {
        // The upper bound follows recipeNames, so adding a name also extends the valid recipe ids.
        if (recipeId < 1 || recipeId > recipeNames.Length)
        {
            return null;
        }

        return GetItemById(RECIPE_ITEM_BASE_ID + recipeId);
    }

    /// <summary>
    /// The socket gem (60000 to 60022) with this ability and rarity, the lowest id first; null when
    /// there is none.
    /// </summary>
    public Item GetSpecialAbilityItemWithRarity(Item.SpecialAbility specialAbility, Item.Rarity rarity)
    {
        // The scan stops at 60022, so the god gems 60035 and 60036 are never returned here. For a
        // relic of critical hit chance, 60015 is found before the flawless 60021.
        for (int id = FIRST_SOCKET_GEM_ID; id <= LAST_SOCKET_GEM_ID; id++)
        {
            Item gem;
            if (items.TryGetValue(id, out gem) && gem.specialAbility == specialAbility && gem.rarity == rarity)
            {
                return Copy(gem);
            }
        }

        return null;
    }

    /// <summary>
    /// Copies every value and string field; the copy keeps its own rarity color table.
    /// </summary>
    private static Item Copy(Item source)
    {
        Item copy = new Item();
        // Only public instance fields are copied. Fields of other reference types keep what a new
        // Item() gives them.
        foreach (FieldInfo field in typeof(Item).GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (field.FieldType.IsValueType || field.FieldType == typeof(string))
            {
                field.SetValue(copy, field.GetValue(source));
            }
        }

        return copy;
    }

    private Item Add(int id, Item.ItemType itemType, string image, string name, Item.Rarity rarity, int sellValue, bool isStackable)
    {
        // The base path for every non-weapon entry. Rarity, sell value and stackability are set
        // after construction.
        Item item = new Item(id, itemType, image, name);
        item.rarity = rarity;
        item.sellValue = sellValue;
        item.isStackable = isStackable;
        items.Add(id, item);
        return item;
    }

    private Item AddWeapon(int id, string image, string name, Item.Rarity rarity, int damageMin, int damageMax, int sellValue)
    {
        // The seven-argument constructor takes the damage range and the sell value; only rarity is
        // set afterwards.
        Item item = new Item(id, Item.ItemType.WEAPON, image, name, damageMin, damageMax, sellValue);
        item.rarity = rarity;
        items.Add(id, item);
        return item;
    }

    private Item AddWithAbility(int id, Item.ItemType itemType, string image, string name, Item.Rarity rarity, int sellValue, Item.SpecialAbility specialAbility, float specialAbilityValue)
    {
        // Every item with an ability starts stackable; scrolls switch this off again afterwards.
        Item item = Add(id, itemType, image, name, rarity, sellValue, true);
        item.specialAbility = specialAbility;
        item.specialAbilityValue = specialAbilityValue;
        return item;
    }

    /// <summary>
    /// Keys, quest items and scrolls: neither sold nor bought, and the trash asks twice.
    /// </summary>
    private static void MakeImportant(Item item)
    {
        item.isSellable = false;
        item.isBuyable = false;
        item.isTrashable = false;
    }

    /// <summary>
    /// ADD_HP and ADD_MANA values are fractions of the hero's max health; ADD_DOUBLE_XP and
    /// ADD_HASTE values are the buff's length in seconds.
    /// </summary>
    private void AddConsumables()
    {
        // For example, the Small Health Potion restores 0.25 of max health.
        AddWithAbility(7000, Item.ItemType.CONSUMABLE, "potion_health_small", "Small Health Potion", Item.Rarity.COMMON, 20, Item.SpecialAbility.ADD_HP, 0.25f);
        AddWithAbility(7001, Item.ItemType.CONSUMABLE, "potion_mana_small", "Small Mana Potion", Item.Rarity.COMMON, 20, Item.SpecialAbility.ADD_MANA, 0.1f);
        AddWithAbility(7004, Item.ItemType.CONSUMABLE, "potion_health", "Health Potion", Item.Rarity.UNCOMMON, 60, Item.SpecialAbility.ADD_HP, 0.5f);
        AddWithAbility(7005, Item.ItemType.CONSUMABLE, "potion_mana", "Mana Potion", Item.Rarity.UNCOMMON, 60, Item.SpecialAbility.ADD_MANA, 0.2f);
        AddWithAbility(7006, Item.ItemType.CONSUMABLE, "potion_double_xp_large", "Large Double Experience Potion", Item.Rarity.RARE, 250, Item.SpecialAbility.ADD_DOUBLE_XP, 600f);
        AddWithAbility(7008, Item.ItemType.CONSUMABLE, "potion_haste_large", "Large Haste Potion", Item.Rarity.RARE, 250, Item.SpecialAbility.ADD_HASTE, 600f);

        AddWithAbility(50000, Item.ItemType.CONSUMABLE, "elixir_knowledge", "Elixir of Knowledge", Item.Rarity.LEGENDARY, 2000, Item.SpecialAbility.ADD_1_ABILITY_POINT, 1f);
        AddWithAbility(50001, Item.ItemType.CONSUMABLE, "elixir_rebirth", "Rebirth Elixir", Item.Rarity.EPIC, 1500, Item.SpecialAbility.RESET_ABILITY_POINTS, 0f);
        AddWithAbility(50002, Item.ItemType.CONSUMABLE, "elixir_renewal", "Wave of Renewal Elixir", Item.Rarity.EPIC, 800, Item.SpecialAbility.RESET_DAILY_DUNGEON_TIMER, 0f);
    }

    /// <summary>
    /// The starting gear of a new game, all of level 1.
    /// </summary>
    private void AddStarterGear()
    {
        // The Rusty Sword deals 4 to 8 damage and sells for 10.
        AddWeapon(8000, "weapon_rusty_sword", "Rusty Sword", Item.Rarity.COMMON, 4, 8, 10);
        AddWeapon(8001, "weapon_old_staff", "Old Staff", Item.Rarity.COMMON, 3, 7, 10);
        Add(8002, Item.ItemType.BOOTS, "boots_leather", "Leather Boots", Item.Rarity.COMMON, 8, false).defense = 2;
        Add(8003, Item.ItemType.ARMOR, "armor_leather", "Leather Armor", Item.Rarity.COMMON, 12, false).defense = 4;
        Add(8004, Item.ItemType.HAT, "hat_leather", "Leather Cap", Item.Rarity.COMMON, 8, false).defense = 2;
        Add(8005, Item.ItemType.ARMOR, "armor_padded", "Padded Vest", Item.Rarity.COMMON, 10, false).defense = 3;
        Add(8006, Item.ItemType.HAT, "hat_cloth", "Cloth Hood", Item.Rarity.COMMON, 6, false).defense = 1;
    }

    /// <summary>
    /// 9050 to 9052 are the keys of the procedural dungeon; they stack so leaving it removes them
    /// all at once.
    /// </summary>
    private void AddKeys()
    {
        // MakeImportant runs on the stored instance, so every copy handed out later carries the
        // flags too.
        MakeImportant(Add(9001, Item.ItemType.KEY, "key_iron", "Guard's Key", Item.Rarity.COMMON, 0, false));
        MakeImportant(Add(9002, Item.ItemType.KEY, "key_nether", "Nether Chamber Key", Item.Rarity.RARE, 0, false));
        MakeImportant(Add(9050, Item.ItemType.KEY, "key_bronze", "Bronze Key", Item.Rarity.COMMON, 0, true));
        MakeImportant(Add(9051, Item.ItemType.KEY, "key_silver", "Silver Key", Item.Rarity.UNCOMMON, 0, true));
        MakeImportant(Add(9052, Item.ItemType.KEY, "key_gold", "Gold Key", Item.Rarity.RARE, 0, true));

        // The locked gear chest asks for 50041 when it is epic and for 50040 otherwise.
        AddWithAbility(50040, Item.ItemType.KEY, "key_crystal", "Crystal Chest Key", Item.Rarity.LEGENDARY, 500, Item.SpecialAbility.LOCKED_GEAR_CHEST_KEY, 0f);
        AddWithAbility(50041, Item.ItemType.KEY, "key_spiked", "Spiked Chest Key", Item.Rarity.EPIC, 300, Item.SpecialAbility.LOCKED_GEAR_CHEST_KEY, 0f);
    }

    private void AddMonsterParts()
    {
        // The two books are important props; the remaining parts are sellable, stackable
        // ingredients.
        MakeImportant(Add(10000, Item.ItemType.PROPS, "book_torture", "Torturer's Handbook", Item.Rarity.UNCOMMON, 0, true));
        MakeImportant(Add(10001, Item.ItemType.PROPS, "book_old", "Old Book", Item.Rarity.UNCOMMON, 0, true));
        Add(10002, Item.ItemType.FORGE_INGREDIENT, "part_spider_eye", "Spider Eye", Item.Rarity.COMMON, 5, true);
        Add(10003, Item.ItemType.FORGE_INGREDIENT, "part_skeleton_skull", "Skeleton Skull", Item.Rarity.COMMON, 5, true);
        Add(10004, Item.ItemType.FORGE_INGREDIENT, "part_water_golem_shard", "Water Golem Shard", Item.Rarity.UNCOMMON, 15, true);
        Add(10005, Item.ItemType.FORGE_INGREDIENT, "part_obsidian_golem_shard", "Obsidian Golem Shard", Item.Rarity.UNCOMMON, 15, true);
        Add(10006, Item.ItemType.FORGE_INGREDIENT, "part_goblin_ear", "Goblin Ear", Item.Rarity.COMMON, 8, true);
        Add(10007, Item.ItemType.FORGE_INGREDIENT, "part_troll_tooth", "Troll Tooth", Item.Rarity.COMMON, 10, true);
        Add(10008, Item.ItemType.FORGE_INGREDIENT, "part_zombie_flesh", "Zombie Flesh", Item.Rarity.COMMON, 8, true);
        Add(10009, Item.ItemType.FORGE_INGREDIENT, "part_wraith_essence", "Wraith Essence", Item.Rarity.UNCOMMON, 12, true);
    }

    private void AddSideQuestRewards()
    {
        // Fixed rewards carry hand-set bonuses instead of rolled ones.
        Item ring = Add(20000, Item.ItemType.RING, "ring_torturer", "Torturer's Ring", Item.Rarity.UNCOMMON, 80, false);
        ring.addPower = 2;
        ring.addDexterity = 2;

        AddWeapon(20001, "weapon_skeleton_slayer", "Skeleton Slayer", Item.Rarity.UNCOMMON, 6, 11, 100);

        Item amulet = Add(20002, Item.ItemType.NECKLACE, "necklace_alchemist", "Alchemist's Amulet", Item.Rarity.UNCOMMON, 90, false);
        amulet.addSpirit = 3;
        amulet.addVitality = 2;

        Item shield = Add(20003, Item.ItemType.SHIELD, "shield_ogre_hide", "Ogre Hide Shield", Item.Rarity.RARE, 200, false);
        // The shield sets its level explicitly, to 4.
        shield.level = 4;
        shield.defense = 16;
        shield.addVitality = 3;
    }

    /// <summary>
    /// Runes and ingredients of the magic forge, all stackable.
    /// </summary>
    private void AddForgeItems()
    {
        // FourToOne and GemstoneUpgrade take the lowest rarity of all inputs, the rune included;
        // a legendary rune never holds them back (a relic rune would turn FourToOne's relic input
        // into a poor result).
        Add(30001, Item.ItemType.RUNE_FOR_FORGE, "rune_forge", "Forge Rune", Item.Rarity.LEGENDARY, 100, true);
        Add(30002, Item.ItemType.RUNE_FOR_UPGRADE, "rune_upgrade", "Tier Upgrade Rune", Item.Rarity.EPIC, 250, true);

        Add(30003, Item.ItemType.FORGE_INGREDIENT, "ingredient_healing_herb", "Healing Herb", Item.Rarity.COMMON, 10, true);
        Add(30004, Item.ItemType.FORGE_INGREDIENT, "ingredient_ogre_tusk", "Ogre Tusk", Item.Rarity.COMMON, 12, true);
        Add(30005, Item.ItemType.FORGE_INGREDIENT, "ingredient_swiftfoot_leaf", "Swiftfoot Leaf", Item.Rarity.COMMON, 10, true);
        Add(30006, Item.ItemType.FORGE_INGREDIENT, "ingredient_crystal_water", "Crystal Water", Item.Rarity.COMMON, 10, true);
        Add(30007, Item.ItemType.FORGE_INGREDIENT, "ingredient_glowing_dust", "Glowing Dust", Item.Rarity.UNCOMMON, 15, true);
        Add(30008, Item.ItemType.FORGE_INGREDIENT, "ingredient_essence_strength", "Essence of Strength", Item.Rarity.UNCOMMON, 30, true);
        Add(30009, Item.ItemType.FORGE_INGREDIENT, "ingredient_essence_vitality", "Essence of Vitality", Item.Rarity.UNCOMMON, 30, true);
        Add(30010, Item.ItemType.FORGE_INGREDIENT, "ingredient_sages_ink", "Sage's Ink", Item.Rarity.UNCOMMON, 40, true);
        Add(30011, Item.ItemType.FORGE_INGREDIENT, "ingredient_essence_spirit", "Essence of Spirit", Item.Rarity.UNCOMMON, 30, true);
        Add(30012, Item.ItemType.FORGE_INGREDIENT, "ingredient_phoenix_feather", "Phoenix Feather", Item.Rarity.RARE, 100, true);
        Add(30013, Item.ItemType.FORGE_INGREDIENT, "ingredient_dragon_scale", "Dragon Scale", Item.Rarity.RARE, 100, true);
        Add(30014, Item.ItemType.FORGE_INGREDIENT, "ingredient_moonstone", "Moonstone", Item.Rarity.RARE, 100, true);
        Add(30015, Item.ItemType.FORGE_INGREDIENT, "ingredient_relic_dust", "Relic Dust", Item.Rarity.UNCOMMON, 40, true);
        Add(30016, Item.ItemType.FORGE_INGREDIENT, "ingredient_relic_shard", "Relic Shard", Item.Rarity.UNCOMMON, 50, true);
        Add(30017, Item.ItemType.FORGE_INGREDIENT, "ingredient_chitin_fragment", "Chitin Fragment", Item.Rarity.COMMON, 10, true);
        Add(30018, Item.ItemType.FORGE_INGREDIENT, "ingredient_chitin_plate", "Chitin Plate", Item.Rarity.COMMON, 10, true);
        Add(30019, Item.ItemType.FORGE_INGREDIENT, "ingredient_chitin_spike", "Chitin Spike", Item.Rarity.COMMON, 10, true);
        Add(30020, Item.ItemType.FORGE_INGREDIENT, "ingredient_chitin_stone", "Chitin Stone", Item.Rarity.EPIC, 300, true);
        Add(30021, Item.ItemType.FORGE_INGREDIENT, "ingredient_storm_feather", "Storm Feather", Item.Rarity.COMMON, 10, true);
        Add(30022, Item.ItemType.FORGE_INGREDIENT, "ingredient_wind_crystal", "Wind Crystal", Item.Rarity.COMMON, 10, true);
        Add(30023, Item.ItemType.FORGE_INGREDIENT, "ingredient_cloud_essence", "Cloud Essence", Item.Rarity.UNCOMMON, 15, true);
        Add(30024, Item.ItemType.FORGE_INGREDIENT, "ingredient_sky_pearl", "Sky Pearl", Item.Rarity.UNCOMMON, 15, true);
        Add(30025, Item.ItemType.FORGE_INGREDIENT, "ingredient_air_element_orb", "Air Element Orb", Item.Rarity.EPIC, 300, true);
        Add(30026, Item.ItemType.FORGE_INGREDIENT, "ingredient_kurewan_shard", "Kurewan Shard", Item.Rarity.COMMON, 10, true);
        Add(30027, Item.ItemType.FORGE_INGREDIENT, "ingredient_kurewan_glyph", "Kurewan Glyph", Item.Rarity.UNCOMMON, 15, true);
        Add(30028, Item.ItemType.FORGE_INGREDIENT, "ingredient_kurewan_ember", "Kurewan Ember", Item.Rarity.UNCOMMON, 15, true);
        Add(30029, Item.ItemType.FORGE_INGREDIENT, "ingredient_kurewan_rune", "Kurewan Rune", Item.Rarity.EPIC, 300, true);
        Add(30030, Item.ItemType.FORGE_INGREDIENT, "ingredient_renewal_essence", "Renewal Essence", Item.Rarity.RARE, 120, true);

        // Salvage modifiers: 30032 gives the better odds.
        Add(30031, Item.ItemType.RUNE_FOR_CHANCE, "rune_salvage", "Salvage Rune", Item.Rarity.UNCOMMON, 150, true);
        // Both salvage runes share the type RUNE_FOR_CHANCE and differ only in id, rarity and
        // price.
        Add(30032, Item.ItemType.RUNE_FOR_CHANCE, "rune_salvage_greater", "Greater Salvage Rune", Item.Rarity.RARE, 400, true);

        Add(30033, Item.ItemType.FORGE_INGREDIENT, "ingredient_red_mushroom", "Red Mushroom", Item.Rarity.COMMON, 8, true);
        Add(30034, Item.ItemType.FORGE_INGREDIENT, "ingredient_blue_mushroom", "Blue Mushroom", Item.Rarity.COMMON, 8, true);
    }

    /// <summary>
    /// The storage reward and the lucky chests. A lucky chest's sell value is also its price at
    /// the vendor and the cap on the sell value of what it gives.
    /// </summary>
    private void AddSpecialItems()
    {
        // The storage reward has a sell value of 0 and is marked important.
        MakeImportant(Add(50003, Item.ItemType.PROPS, "storage_space", "Storage Chest Space +3", Item.Rarity.RARE, 0, false));

        // The sell values range from 250 to 900 across the five chests.
        AddWithAbility(50004, Item.ItemType.PROPS, "lucky_chest_1", "Lucky Chest", Item.Rarity.UNCOMMON, 250, Item.SpecialAbility.LUCKY_CHEST, 0f);
        AddWithAbility(50005, Item.ItemType.PROPS, "lucky_chest_2", "Greater Lucky Chest", Item.Rarity.RARE, 600, Item.SpecialAbility.LUCKY_CHEST, 0f);
        AddWithAbility(50006, Item.ItemType.PROPS, "lucky_chest_3", "Hero's Lucky Chest", Item.Rarity.RARE, 400, Item.SpecialAbility.LUCKY_CHEST, 0f);
        AddWithAbility(50007, Item.ItemType.PROPS, "lucky_chest_4", "Greater Hero's Lucky Chest", Item.Rarity.EPIC, 900, Item.SpecialAbility.LUCKY_CHEST, 0f);
        AddWithAbility(50008, Item.ItemType.PROPS, "lucky_chest_5", "Alchemist's Lucky Chest", Item.Rarity.UNCOMMON, 300, Item.SpecialAbility.LUCKY_CHEST, 0f);
    }

    /// <summary>
    /// Each ability has a ladder from poor to relic, so GemstoneUpgrade always finds the next
    /// rarity: 60000-60004, 60005-60009 and 60010-60014 are the common to legendary gems of
    /// critical hit chance, critical hit damage and additional experience; 60015-60017 are their
    /// relic gems and 60018-60020 their poor ones. 60021 and 60022 are flawless relic gems, and
    /// 60035 and 60036 god-mode gems. Values are percents.
    /// </summary>
    private void AddSocketGems()
    {
        Item.SpecialAbility[] abilities =
        {
            Item.SpecialAbility.CRITICAL_HIT_CHANCE,
            Item.SpecialAbility.CRITICAL_HIT_DAMAGE,
            Item.SpecialAbility.ADDITIONAL_EXPERIENCE
        };
        string[] names = { "Precision Gem", "Fury Gem", "Wisdom Gem" };
        string[] images = { "gem_precision", "gem_fury", "gem_wisdom" };
        // One row per ability, indexed by rarity from POOR to RELIC, so each row has seven
        // entries.
        float[][] values =
        {
            new[] { 0.5f, 1f, 2f, 3f, 5f, 8f, 12f },
            new[] { 2f, 5f, 10f, 15f, 25f, 40f, 60f },
            new[] { 1f, 2f, 4f, 6f, 10f, 15f, 25f }
        };

        for (int a = 0; a < abilities.Length; a++)
        {
            for (int r = (int)Item.Rarity.COMMON; r <= (int)Item.Rarity.LEGENDARY; r++)
            {
                // For ability 1 at UNCOMMON (2), the id is 60000 + 5 + 2 − 1 = 60006. That gem
                // gets value 10, the name "Fine Fury Gem", image "gem_fury_2" and a sell value of
                // 100.
                AddSocketGem(FIRST_SOCKET_GEM_ID + a * 5 + r - 1, abilities[a], (Item.Rarity)r, values[a][r], names[a], images[a]);
            }
            AddSocketGem(60015 + a, abilities[a], Item.Rarity.RELIC, values[a][(int)Item.Rarity.RELIC], names[a], images[a]);
            AddSocketGem(60018 + a, abilities[a], Item.Rarity.POOR, values[a][(int)Item.Rarity.POOR], names[a], images[a]);
        }

        // Because RELIC adds its own prefix, this gem is named "Relic Flawless Precision Gem" and
        // uses image "gem_precision_6".
        AddSocketGem(60021, abilities[0], Item.Rarity.RELIC, 15f, "Flawless " + names[0], images[0]);
        AddSocketGem(60022, abilities[1], Item.Rarity.RELIC, 75f, "Flawless " + names[1], images[1]);

        // These ids lie outside 60000 to 60022, so only GetItemById reaches them.
        MakeImportant(AddSocketGem(60035, abilities[0], Item.Rarity.RELIC, 100f, "God " + names[0], images[0]));
        MakeImportant(AddSocketGem(60036, abilities[2], Item.Rarity.RELIC, 500f, "God " + names[2], images[2]));
    }

    /// <summary>
    /// The name and image get the rarity, e.g. "Fine Fury Gem" and "gem_fury_2".
    /// </summary>
    private Item AddSocketGem(int id, Item.SpecialAbility specialAbility, Item.Rarity rarity, float value, string baseName, string baseImage)
    {
        // Trim removes the leading space that the empty common prefix leaves.
        string name = (gemNamePrefixes[(int)rarity] + " " + baseName).Trim();
        return AddWithAbility(id, Item.ItemType.EQUIPMENT_SOCKET_GEM, baseImage + "_" + (int)rarity, name, rarity, gemSellValues[(int)rarity], specialAbility, value);
    }

    /// <summary>
    /// Map scrolls from 40001 in the order of mapLevelIds, notes 41001-41011 and recipes
    /// 42001-42017. Using one removes it by id, so each has an id of its own.
    /// </summary>
    private void AddScrolls()
    {
        for (int i = 0; i < mapLevelIds.Length; i++)
        {
            int id = FIRST_MAP_ITEM_ID + i;
            // For i = 0 this gives id 40001, named "Map of level1". The level id itself is stored
            // in specialAbilityStringValue.
            Item map = AddWithAbility(id, Item.ItemType.MAP, "scroll_map", "Map of " + mapLevelIds[i], Item.Rarity.UNCOMMON, 0, Item.SpecialAbility.MAP, 0f);
            map.specialAbilityStringValue = mapLevelIds[i];
            map.isStackable = false;
            MakeImportant(map);
            // A level id listed twice would make this Add throw.
            mapItemIds.Add(mapLevelIds[i], id);
        }

        for (int noteId = 1; noteId <= NOTE_COUNT; noteId++)
        {
            // The note number is also stored as the ability value, converted to float.
            Item note = AddWithAbility(NOTE_ITEM_BASE_ID + noteId, Item.ItemType.NOTE, "scroll_note", "Note " + noteId, Item.Rarity.COMMON, 0, Item.SpecialAbility.NOTE, noteId);
            note.isStackable = false;
            MakeImportant(note);
        }

        for (int recipeId = 1; recipeId <= recipeNames.Length; recipeId++)
        {
            // Recipe 1 gets id 42001 and the name "Recipe: Four to One", with 1 as its ability
            // value.
            Item recipe = AddWithAbility(RECIPE_ITEM_BASE_ID + recipeId, Item.ItemType.FORGE_RECIPE, "scroll_recipe", "Recipe: " + recipeNames[recipeId - 1], Item.Rarity.RARE, 0, Item.SpecialAbility.FORGE_RECIPE, recipeId);
            recipe.isStackable = false;
            MakeImportant(recipe);
        }
    }

    /// <summary>
    /// Poor 20%, common 50%, uncommon 19%, rare 8%, epic 2.5%, legendary 0.5%; never relic.
    /// </summary>
    private Item.Rarity RollRarity()
    {
        // The roll is 0 to 999 and the thresholds are cumulative. For example, a roll of 120
        // misses the first three checks and returns UNCOMMON, and 800 to 999 give POOR.
        int roll = Random.Range(0, 1000);
        if (roll < 5)
        {
            return Item.Rarity.LEGENDARY;
        }
        if (roll < 30)
        {
            return Item.Rarity.EPIC;
        }
        if (roll < 110)
        {
            return Item.Rarity.RARE;
        }
        if (roll < 300)
        {
            return Item.Rarity.UNCOMMON;
        }
        if (roll < 800)
        {
            return Item.Rarity.COMMON;
        }
        return Item.Rarity.POOR;
    }

    private float GetDefenseFactor(Item.ItemType itemType)
    {
        // Only the types listed here get their own factor; a BELT falls through to the default of
        // 0.6.
        switch (itemType)
        {
            case Item.ItemType.ARMOR:
                return 1.5f;
            case Item.ItemType.SHIELD:
                return 1.3f;
            case Item.ItemType.HAT:
                return 1f;
            case Item.ItemType.CLOAK:
                return 0.9f;
            case Item.ItemType.BOOTS:
                return 0.8f;
            case Item.ItemType.GLOVES:
            case Item.ItemType.BRACERS:
                return 0.7f;
            default:
                return 0.6f;
        }
    }

    private void AddRandomStats(Item item, int count, float multiplier)
    {
        // Stat codes are drawn without replacement, so no stat is picked twice and a count above
        // six stops at six.
        List<int> stats = new List<int> { 0, 1, 2, 3, 4, 5 };
        for (int i = 0; i < count && stats.Count > 0; i++)
        {
            int index = Random.Range(0, stats.Count);
            // Level 4 draws Range(3, 6), giving 3 to 5. At rare (×1.45) this becomes 4 to 7 after
            // truncation, and it is never below 1.
            int value = Math.Max(1, (int)(Random.Range(1 + item.level / 2, 2 + item.level) * multiplier));
            switch (stats[index])
            {
                case 0:
                    item.addPower += value;
                    break;
                case 1:
                    item.addDexterity += value;
                    break;
                case 2:
                    item.addDefense += value;
                    break;
                case 3:
                    item.addSpirit += value;
                    break;
                case 4:
                    item.addVitality += value;
                    break;
                // The last code, 5, is luck.
                default:
                    item.addLuck += value;
                    break;
            }
            stats.RemoveAt(index);
        }
    }

    /// <summary>
    /// At most 1 socket below uncommon, 2 below epic and 3 from epic up; each further socket is
    /// rolled only after the one before it came.
    /// </summary>
    private int RollNumberOfSockets(Item.Rarity rarity, bool withSockets, bool guaranteedSocket)
    {
        int sockets = 0;
        if (withSockets)
        {
            // Each roll succeeds with 25 + 5 × rarity percent. A rare piece has 40%, giving 0
            // sockets at 60%, 1 at 24% and 2 at 16%.
            int maxSockets = rarity >= Item.Rarity.EPIC ? 3 : (rarity >= Item.Rarity.UNCOMMON ? 2 : 1);
            while (sockets < maxSockets && Random.Range(0, 100) < 25 + 5 * (int)rarity)
            {
                sockets++;
            }
        }

        if (guaranteedSocket && sockets == 0)
        {
            sockets = 1;
        }

        return sockets;
    }

    private string PickImage(Item.ItemType itemType)
    {
        // A type without an image pool, e.g. CONSUMABLE, throws a KeyNotFoundException here.
        List<string> images = imagesByType[itemType];
        return images[Random.Range(0, images.Count)];
    }

    private string GetGeneratedName(Item.ItemType itemType, Item.Rarity rarity)
    {
        string[] nouns = generatedNames[itemType];
        string noun = nouns[Random.Range(0, nouns.Length)];
        // An epic hat might become "Exalted Hood".
        return (rarityNamePrefixes[(int)rarity] + " " + noun).Trim();
    }
}
