/*
 * Holds one item's data and builds its localized tooltip text, rarity color and gear score. Items
 * come in two kinds. For those with isGenerated false, the sellability, sell value, type,
 * stackability and display name are read from the entry with the same id in
 * GameManager.instance.itemManager, while generated items use their own fields. Socket fields hold
 * gem item ids, with 0 meaning empty. Gem lookups go through the same item manager, so these
 * methods need GameManager.instance to be set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System;
using UnityEngine.UI;
using TMPro;
using UnityEngine;
using I2.Loc;

[Serializable]
public class Item
{
    /// <summary>
    /// Hex RGB strings without a leading '#'; callers add '#' and an 'ff' alpha before using them
    /// as rich text or HTML colors. Every Rarity value has an entry, so indexing by a defined
    /// rarity finds a color.
    /// </summary>
    public Dictionary<Rarity, string> rarityColors = new Dictionary<Rarity, string>()
    {
        { Rarity.POOR, "9d9d9d" },
        { Rarity.COMMON, "ffffff" },
        { Rarity.UNCOMMON, "1eff00" },
        { Rarity.RARE, "0070dd" },
        { Rarity.EPIC, "a335ee" },
        { Rarity.LEGENDARY, "ff8000" },
        { Rarity.RELIC, "FF0000" }
    };

    [Serializable]
    public enum Rarity
    {
        [Description("Poor")]
        POOR = 0,
        [Description("Common")]
        COMMON = 1,
        [Description("Uncommon")]
        UNCOMMON = 2,
        [Description("Rare")]
        RARE = 3,
        [Description("Epic")]
        EPIC = 4,
        [Description("Legendary")]
        LEGENDARY = 5,
        [Description("Relic")]
        RELIC = 6
    }

    public enum SpecialAbility
    {
        NONE = 0,
        ADD_HP = 1,
        ADD_MANA = 2,
        ADD_STRENGTH = 3,
        ADD_INTELLIGENCE = 4,
        RESURRECT = 5,
        ADD_DOUBLE_XP = 6,
        ADD_HASTE = 7,
        ADD_1_ABILITY_POINT = 8,
        RESET_ABILITY_POINTS = 9,
        RESET_DAILY_DUNGEON_TIMER = 10,
        LUCKY_CHEST = 11,
        CRITICAL_HIT_CHANCE = 12,
        CRITICAL_HIT_DAMAGE = 13,
        ADDITIONAL_EXPERIENCE = 14,
        MAP = 15,
        FORGE_RECIPE = 16,
        NOTE = 17,
        LOCKED_GEAR_CHEST = 18,
        LOCKED_GEAR_CHEST_KEY = 19
    }

    public enum ItemType
    {
        WEAPON = 0,
        HAT = 1,
        ARMOR = 2,
        BOOTS = 3,
        RING = 4,
        NECKLACE = 5,
        CONSUMABLE = 6,
        SHIELD = 7,
        KEY = 8,
        PROPS = 9,
        MAP = 10,
        CLOAK = 11,
        BELT = 12,
        GLOVES = 13,
        RUNE_FOR_FORGE = 14,
        RUNE_FOR_UPGRADE = 15,
        RUNE_FOR_CHANCE = 16,
        FORGE_INGREDIENT = 17,
        BRACERS = 18,
        EQUIPMENT_SOCKET_GEM = 19,
        FORGE_RECIPE = 20,
        NOTE = 21,
        LOCKED_GEAR_CHEST = 22
    }

    public enum SlotGemType
    {
        None,
        CriticalHitChance,
        CriticalHitDamage,
        LifeLeech
    }

    public int id; // from itemdatabase
    public int level;
    public bool isGenerated;

    public ItemType itemType;

    public string name;
    public string description;
    public int damageMin;
    public int damageMax;
    public int defense;
    public int sellValue = 100;
    public string image = "item_atlas_new_0";
    public float speed = 2.2f; // hands can have different speeds

    public Rarity rarity;
    public int addPower; // strength
    public int addDexterity; // dexterity
    public int addDefense; // toughness
    public int addSpirit; // intelligence
    public int addVitality; // vitality
    public int addLuck; // luck
    public int addHp;
    public int addMana;
    public SpecialAbility specialAbility;
    /// <summary>
    /// The number that GetGemstoneDescription inserts into the gem's bonus text.
    /// </summary>
    public float specialAbilityValue;
    public string specialAbilityStringValue = ""; // use as reference, e.g. for the locked gear chest (what loot you get)
    public bool isBuyable = true;
    public bool isSellable = true;
    public bool isTrashable = true;
    public bool isStackable;
    /// <summary>
    /// Tier 1 is the base, and each tier above it adds one to the '+N' suffix in GetColoredName.
    /// </summary>
    public int tier = 1;
    /// <summary>
    /// GetEmptySocketAmount and the socket-count gear score bonus look only at sockets 1 up to this
    /// count.
    /// </summary>
    public int numberOfSockets;
    public int socket1ItemId;
    public int socket2ItemId;
    public int socket3ItemId;
    public int socket4ItemId;
    public int socket5ItemId;

    /// <summary>
    /// Starts from the instance name, but for database items it uses the translation under 'Item/'
    /// plus the database entry's name instead. A tier of 3 then appends ' +2'.
    /// </summary>
    public string GetColoredName()
    {
        var name = this.name;
        if (!isGenerated)
        {
            name = I2.Loc.LocalizationManager.GetTranslation("Item/" + GameManager.instance.itemManager.GetItemById(id).name);
        }
        if (tier > 1)
        {
            name += " +" + (tier-1);
        }
        return name;
    }

    /// <summary>
    /// Wraps the translation of 'Dynamic/' plus the enum name, such as 'Dynamic/EPIC', in a rich
    /// text color tag built from rarityColors with full alpha.
    /// </summary>
    public string GetColoredRarity()
    {
        var rarityColor = this.rarityColors[this.rarity];
        var type = Enum.GetName(typeof(Rarity), this.rarity);
        return "<color=#" + rarityColor + "ff>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/" + type) + "</color>";
    }

    /// <summary>
    /// Parses the rarity's hex color, plus an 'ff' alpha, into a Unity Color.
    /// </summary>
    public Color GetColor()
    {
        var rarityColor = this.rarityColors[this.rarity];
        Color color = new Color();
        ColorUtility.TryParseHtmlString("#" + rarityColor + "ff", out color);
        return color;
    }

    /// <summary>
    /// Builds the main tooltip block: damage for weapons, the bonus line for socket gems, base
    /// defense for armor-like types, the colored rarity, the value line, gear score for gear and
    /// the level. showAt selects the value rule and whether gear score appears.
    /// </summary>
    public string GetMainDescription(string showAt = "inventory")
    {
        var description = "";
        if (this.itemType == ItemType.WEAPON)
        {
            description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Damage") + ": " + this.damageMin + " - " + this.damageMax + "\n";
        }

        // Socket gems show their bonus line, such as the critical hit chance they add.
        if (itemType == ItemType.EQUIPMENT_SOCKET_GEM)
        {
            description += GetGemstoneDescription(this) + "\n";
        }


        // Base defense is shown for every armor-like slot type, but not for weapons, rings or
        // necklaces.
        if (
            this.itemType == ItemType.HAT ||
            this.itemType == ItemType.ARMOR ||
            this.itemType == ItemType.BOOTS ||
            this.itemType == ItemType.SHIELD ||
            this.itemType == ItemType.GLOVES ||
            this.itemType == ItemType.BELT ||
            this.itemType == ItemType.CLOAK ||
            this.itemType == ItemType.BRACERS
        )
        {
            description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Base defense") + ": " + this.defense + "\n";
        }

        description += "\n<b>" + this.GetColoredRarity() + "</b>";

        // In the inventory, sellability follows IsSellable, so database items use their database
        // flag. Elsewhere the instance's own isSellable or isBuyable decides, and either one being
        // true shows the value.
        if (showAt == "inventory")
        {
            if (this.IsSellable())
            {
                description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value") + ": " + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x gold"), this.GetSellValue());
            } else
            {
                description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value: not sellable");
            }
        } else
        {
            if (this.isSellable || this.isBuyable)
            {
                description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value") + ": " + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x gold"), this.GetSellValue());
            } else
            {
                description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value: not sellable");
            }
        }

        // Gear score is left out for NPC inventory views and is shown only for equippable types,
        // not for consumables, runes, gems or other items.
        if (showAt != "npcInventory")
        {
            if (
                this.itemType == ItemType.WEAPON ||
                this.itemType == ItemType.ARMOR ||
                this.itemType == ItemType.BELT ||
                this.itemType == ItemType.BOOTS ||
                this.itemType == ItemType.BRACERS ||
                this.itemType == ItemType.CLOAK ||
                this.itemType == ItemType.GLOVES ||
                this.itemType == ItemType.HAT ||
                this.itemType == ItemType.NECKLACE ||
                this.itemType == ItemType.RING ||
                this.itemType == ItemType.SHIELD
            )
            {
                description += "\n\n<color=#67E6FF>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Gear Score:") + " " + this.GetGearScore() + "</color>";
            }
        }

        // The level line always ends the block, followed by a newline.
        description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Level") + ":" + this.level + "\n";

        return description;
    }

    /// <summary>
    /// Adds weighted stats, weapon damage and base defense to a base of 10. It then adds a
    /// cumulative bonus for the socket count and a value for each filled socket's gem, scales the
    /// whole sum by the item's rarity multiplier and truncates to an int. For a Common weapon with
    /// damage 2 to 4 and nothing else: 10 + 6.66 + 16.84 = 33.5, times 1.4 = 46.9, returned as 46.
    /// </summary>
    public int GetGearScore()
    {
        float gs = 10f;
        gs += addDefense * 1.39f;
        gs += addDexterity * 1.23f;
        gs += addLuck * 1.21f;
        gs += addPower * 1.53f;
        gs += addSpirit * 1.2f;
        gs += addVitality *1.4f;

        gs += damageMin * 3.33f;
        gs += damageMax * 4.21f;
        gs += defense * 2.35f;

        // Socket bonuses stack: two sockets give 81 + 284 = 365, and five give all five bonuses,
        // 6633.
        if (numberOfSockets >= 1)
        {
            gs += 81;
        }

        if (numberOfSockets >= 2)
        {
            gs += 284;
        }

        if (numberOfSockets >= 3)
        {
            gs += 554;
        }

        if (numberOfSockets >= 4)
        {
            gs += 1278;
        }

        if (numberOfSockets >= 5)
        {
            gs += 4436;
        }

        // Each gem adds 120 times its own rarity multiplier, so a Rare gem adds 304.8 before the
        // item's rarity scaling. Gems are counted by a non-zero socket id alone, independent of
        // numberOfSockets.
        float gemstoneValue = 120f;

        if (socket1ItemId != 0)
        {
            gs += gemstoneValue * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket1ItemId).rarity);
        }

        if (socket2ItemId != 0)
        {
            gs += gemstoneValue * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket2ItemId).rarity);
        }

        if (socket3ItemId != 0)
        {
            gs += gemstoneValue * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket3ItemId).rarity);
        }

        if (socket4ItemId != 0)
        {
            gs += gemstoneValue * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket4ItemId).rarity);
        }

        if (socket5ItemId != 0)
        {
            gs += gemstoneValue * GetGearScoreMultiplierForRarity(GameManager.instance.itemManager.GetItemById(socket5ItemId).rarity);
        }

        // The item's rarity multiplies everything above, including the gem values.
        gs = gs * GetGearScoreMultiplierForRarity(rarity);

        return (int)gs;
    }

    /// <summary>
    /// Maps each rarity to a factor that rises from 1.15 for Poor to 5.91 for Relic; any other
    /// value gets 1.0.
    /// </summary>
    private float GetGearScoreMultiplierForRarity(Rarity rarity)
    {
        float multiplier = 1.0f;
        if (rarity == Rarity.RELIC)
        {
            multiplier = 5.91f;
        }
        else if (rarity == Rarity.LEGENDARY)
        {
            multiplier = 4.63f;
        }
        else if (rarity == Rarity.EPIC)
        {
            multiplier = 3.25f;
        }
        else if (rarity == Rarity.RARE)
        {
            multiplier = 2.54f;
        }
        else if (rarity == Rarity.UNCOMMON)
        {
            multiplier = 1.94f;
        }
        else if (rarity == Rarity.COMMON)
        {
            multiplier = 1.4f;
        }
        else if (rarity == Rarity.POOR)
        {
            multiplier = 1.15f;
        }

        return multiplier;
    }

    /// <summary>
    /// Formats the gem's specialAbilityValue into the matching translated text for the three gem
    /// abilities, each in its own color; any other ability returns 'n/a'.
    /// </summary>
    public string GetGemstoneDescription(Item _socketItem)
    {
        if (_socketItem.specialAbility == Item.SpecialAbility.CRITICAL_HIT_CHANCE)
        {
            return "<color=#D463EEff>+" + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x critical hit chance"), _socketItem.specialAbilityValue) + "</color>";
        }
        else if (_socketItem.specialAbility == Item.SpecialAbility.CRITICAL_HIT_DAMAGE)
        {
            return "<color=#48FF40FF>+" + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x critical hit damage"), _socketItem.specialAbilityValue) + "</color>";
        }
        else if (_socketItem.specialAbility == Item.SpecialAbility.ADDITIONAL_EXPERIENCE)
        {
            return "<color=#FAFF00FF>+" + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x additional experience"), _socketItem.specialAbilityValue) + "</color>";
        }

        return "n/a";
    }

    /// <summary>
    /// Socket numbers outside 1 to 5 resolve to id 0, so they are described as an empty socket.
    /// </summary>
    public string GetSocketDescription(int _socket)
    {
        int socketItemId = GetSocketItemId(_socket);
        if (socketItemId == 0)
        {
            return "<color=#CBCBCBff>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Empty gemstone socket") + "</color>";
        }

        // The gem is looked up in the item manager by its id and then described by
        // GetGemstoneDescription.
        var socketItem = GameManager.instance.itemManager.GetItemById(socketItemId);

        return GetGemstoneDescription(socketItem);
    }

    /// <summary>
    /// Counts the sockets within numberOfSockets whose id is 0; sockets past five are never
    /// counted. With numberOfSockets 3 and only socket2 filled, the result is 2.
    /// </summary>
    public int GetEmptySocketAmount()
    {
        var amount = 0;
        if (numberOfSockets >= 1 && socket1ItemId == 0)
        {
            amount++;
        }

        if (numberOfSockets >= 2 && socket2ItemId == 0)
        {
            amount++;
        }

        if (numberOfSockets >= 3 && socket3ItemId == 0)
        {
            amount++;
        }

        if (numberOfSockets >= 4 && socket4ItemId == 0)
        {
            amount++;
        }

        if (numberOfSockets >= 5 && socket5ItemId == 0)
        {
            amount++;
        }

        return amount;
    }

    private int GetSocketItemId(int _socket)
    {
        if (_socket == 1)
        {
            return socket1ItemId;
        }
        if (_socket == 2)
        {
            return socket2ItemId;
        }
        if (_socket == 3)
        {
            return socket3ItemId;
        }
        if (_socket == 4)
        {
            return socket4ItemId;
        }
        if (_socket == 5)
        {
            return socket5ItemId;
        }

        return 0;
    }

    /// <summary>
    /// Lists only positive attribute bonuses, one per line; consumables always get an empty string.
    /// </summary>
    public string GetStatsDescription()
    {
        var description = "";

        if (this.itemType != ItemType.CONSUMABLE)
        {
            if (this.addPower > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Power") + ": +" + this.addPower + "\n";
            }

            if (this.addDexterity > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Dexterity") + ": +" + this.addDexterity + "\n";
            }

            if (this.addSpirit > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Spirit") + ": +" + this.addSpirit + "\n";
            }

            if (this.addVitality > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Vitality") + ": +" + this.addVitality + "\n";
            }

            if (this.addDefense > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Defense") + ": +" + this.addDefense + "\n";
            }

            if (addLuck > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Luck") + ": +" + this.addLuck + "\n";
            }
        }

        return description;
    }

    public string GetAdditionalDescription()
    {
        return "additional";
    }

    /// <summary>
    /// Unlike GetMainDescription, this shows base defense only for hats, armor and boots, prints
    /// the rarity's enum name untranslated, and ends with the item's own description when that is
    /// not empty.
    /// </summary>
    public string GetTooltipDecription()
    {
        var description = "";
        if (this.itemType == ItemType.WEAPON)
        {
            description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Damage") + ": " + this.damageMin + " - " + this.damageMax + "\n";
        }

        if (
            this.itemType == ItemType.HAT ||
            this.itemType == ItemType.ARMOR ||
            this.itemType == ItemType.BOOTS
        )
        {
            description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Base defense") + ": " + this.defense + "\n";
        }

        if (this.itemType != ItemType.CONSUMABLE)
        {
            // A blank line separates the damage or defense lines from the attribute bonuses.
            description +=  "\n";
            if (this.addPower > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Power") + ": +" + this.addPower + "\n";
            }

            if (this.addDexterity > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Dexterity") + ": +" + this.addDexterity + "\n";
            }

            if (this.addSpirit > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Spirit") + ": +" + this.addSpirit + "\n";
            }

            if (this.addVitality > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Vitality") + ": +" + this.addVitality + "\n";
            }

            if (this.addDefense > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Defense") + ": +" + this.addDefense + "\n";
            }

            if (addLuck > 0)
            {
                description += I2.Loc.LocalizationManager.GetTranslation("Dynamic/Luck") + ": +" + this.addLuck + "\n";
            }
        }

        // Holds the rarity's enum name, such as 'EPIC', which is printed as is.
        var itemType = Enum.GetName(typeof(Rarity), this.rarity);

        description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Rarity") + ": " + itemType;
        if (IsSellable())
        {
            description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value") + ": " + string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x gold"), this.GetSellValue());
        } else
        {
            description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Value: not sellable");
        }
        description += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Level") + ":" + this.level + "\n";

        // The item's own description is appended only when it is not empty, after a blank
        // separator line.
        if (this.description != "")
        {
            description += "\n" + this.description;
        }

        return description;
    }

    /// <summary>
    /// Sets the same defaults as the field initializers, with level starting at 1.
    /// </summary>
    public Item()
    {
        level = 1;
        name = "";
        description = "";
        sellValue = 100;
        image = "item_atlas_new_0";
        speed = 2.2f;
        specialAbilityStringValue = "";
        isBuyable = true;
        isSellable = true;
        isTrashable = true;
        tier = 1;
    }

    /// <summary>
    /// Applies the defaults first and then the given id, type, image and name.
    /// </summary>
    public Item(int id, ItemType itemType, string image, string name)
    {
        level = 1;
        this.name = "";
        description = "";
        sellValue = 100;
        this.image = "item_atlas_new_0";
        speed = 2.2f;
        specialAbilityStringValue = "";
        isBuyable = true;
        isSellable = true;
        isTrashable = true;
        tier = 1;
        this.id = id;
        this.itemType = itemType;
        this.image = image;
        this.name = name;
    }

    /// <summary>
    /// Same as the four-argument constructor, plus weapon damage and a sell value that replaces the
    /// default of 100.
    /// </summary>
    public Item(int id, ItemType itemType, string image, string name, int damageMin, int damageMax, int sellValue)
    {
        level = 1;
        this.name = "";
        description = "";
        this.sellValue = 100;
        this.image = "item_atlas_new_0";
        speed = 2.2f;
        specialAbilityStringValue = "";
        isBuyable = true;
        isSellable = true;
        isTrashable = true;
        tier = 1;
        this.id = id;
        this.itemType = itemType;
        this.image = image;
        this.name = name;
        this.damageMin = damageMin;
        this.damageMax = damageMax;
        this.sellValue = sellValue;
    }

    /// <summary>
    /// For database items the instance's own isSellable is ignored and the database entry decides.
    /// GetSellValue, GetItemType and IsStackable follow the same split between generated and
    /// database items.
    /// </summary>
    public bool IsSellable()
    {
        if (isGenerated)
        {
            return isSellable;
        } else
        {
            return GameManager.instance.itemManager.GetItemById(id).isSellable;
        }
    }

    public int GetSellValue()
    {
        if (isGenerated)
        {
            return sellValue;
        } else
        {
            return GameManager.instance.itemManager.GetItemById(id).sellValue;
        }
    }

    public ItemType GetItemType()
    {
        if (isGenerated)
        {
            return itemType;
        } else
        {
            return GameManager.instance.itemManager.GetItemById(id).itemType;
        }
    }

    public bool IsStackable()
    {
        if (isGenerated)
        {
            return isStackable;
        }
        else
        {
            return GameManager.instance.itemManager.GetItemById(id).isStackable;
        }
    }
}
