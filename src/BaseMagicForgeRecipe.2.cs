/*
 * Defines several forge recipes, each a subclass of BaseMagicForgeRecipe. Every constructor sets a
 * numeric id, a name and description translated through I2 Localization, and the lists of
 * equipment types and item ids the recipe checks. IsValid decides whether a list of ForgeInput
 * slots matches the recipe: it checks how many slots are filled, how many hold equipment, which
 * ids are present and, for some recipes, properties of the equipment. GetResults builds the output
 * list. Some recipes change the input equipment Item in place and return that same object; others
 * return items from GameManager's itemManager. The GetResults methods that locate equipment use
 * the index without checking it, so they expect inputs that IsValid accepted.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RelicCreator : BaseMagicForgeRecipe
{
    /// <summary>
    /// Recipe 8 turns one legendary equipment piece plus five catalyst items into a newly generated
    /// relic.
    /// </summary>
    public RelicCreator()
    {
        id = 8;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/RelicCreator");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/RelicCreatorDesc");
        isFillable = true;
        // Equipment lookups walk this list in order, so the first type that has a match in any
        // slot decides which slot is used, not the first slot.
        requiredItemTypes = new List<Item.ItemType>()
        {
            Item.ItemType.ARMOR,
            Item.ItemType.BELT,
            Item.ItemType.BOOTS,
            Item.ItemType.CLOAK,
            Item.ItemType.GLOVES,
            Item.ItemType.HAT,
            Item.ItemType.NECKLACE,
            Item.ItemType.RING,
            Item.ItemType.SHIELD,
            Item.ItemType.WEAPON,
            Item.ItemType.BRACERS,

        };
        // Five distinct ids, each of which must be present somewhere in the inputs for the recipe
        // to be valid.
        requiredItemIds = new List<int>()
        {
            30015,
            30016,
            30020,
            30025,
            30029
        };
    }
    /// <summary>
    /// Asks itemManager for a new RELIC-rarity item at the level of the input equipment; nothing in
    /// the input items is changed here.
    /// </summary>
    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        int index = -1;
        // FindIndex returns -1 when no slot matches, so the loop stops at the first type that is
        // found.
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }
        List<Item> list = new List<Item>();
        list.Add(GameManager.instance.itemManager.GenerateItemForLevel(inputs[index].item.level, Item.Rarity.RELIC));
        return list;
    }

    /// <summary>
    /// Needs six filled slots: the single equipment piece plus one slot for each of the five
    /// required ids.
    /// </summary>
    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 6)
        {
            return false;
        }

        if (GetEquimentCount(inputs) != 1)
        {
            return false;
        }

        // Exists only proves each id appears at least once; the six-slot count is what limits how
        // many items are present.
        foreach (int id in requiredItemIds)
        {
            if (!inputs.Exists(i => i.item != null && i.item.id == id))
            {
                return false;
            }
        }

        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }

        if (index == -1)
        {
            return false;
        }

        // Only LEGENDARY equipment qualifies; any other rarity rejects the recipe.
        if (index != -1 && inputs[index].item.rarity != Item.Rarity.LEGENDARY)
        {
            return false;
        }



        return true;
    }
}
public class Salvage : BaseMagicForgeRecipe
{
    /// <summary>
    /// Recipe 13 breaks down one equipment piece with a 30031 or 30032 modifier into random runes
    /// and items.
    /// </summary>
    public Salvage()
    {
        id = 13;
        isSalvageRecipe = true;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/Salvage");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/SalvageDesc");
        isFillable = false;
        requiredItemTypes = new List<Item.ItemType>()
        {
            Item.ItemType.ARMOR,
            Item.ItemType.BELT,
            Item.ItemType.BOOTS,
            Item.ItemType.CLOAK,
            Item.ItemType.GLOVES,
            Item.ItemType.HAT,
            Item.ItemType.NECKLACE,
            Item.ItemType.RING,
            Item.ItemType.SHIELD,
            Item.ItemType.WEAPON,
            Item.ItemType.BRACERS,

        };
    }
    /// <summary>
    /// The result list holds only new drops; the salvaged equipment itself is never added, and an
    /// empty list is a possible outcome.
    /// </summary>
    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }
        // IsValid requires a 30031 or 30032 item, so Find has a match to read .item from; if both
        // ids were present, the first slot found would be used.
        Item modifierUsed = inputs.Find(i => i.item != null && (i.item.id == 30031 || i.item.id == 30032)).item;

        List<Item> list = new List<Item>();
        Item itemUsed = inputs[index].item;
        if (itemUsed.rarity == Item.Rarity.RELIC)
        {

        }
        else
        {
            // Unity's integer Random.Range excludes its maximum, so Range(0, 101) yields 0 to 100,
            // which is 101 outcomes; "> 99" hits only on 100 (1 in 101) and "> 98" on 99 or 100 (2
            // in 101), so the 30031 modifier gives the lower odds.
            if (itemUsed.rarity == Item.Rarity.UNCOMMON)
            {
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 99 : 98))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
                }
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 98 : 97))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(30031));
                }
            }
            if (itemUsed.rarity == Item.Rarity.RARE)
            {
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 99 : 98))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
                }
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 98 : 97))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(30031));
                }
            }
            // EPIC odds: the upgrade rune needs more than 98 with 30031 (2 in 101) or more than 97
            // otherwise (3 in 101).
            if (itemUsed.rarity == Item.Rarity.EPIC)
            {
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 98 : 97))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
                }
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 97 : 95))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(30031));
                }
            }
            // LEGENDARY adds a third roll for RUNE_FORGE_ID: more than 70 with 30031 gives 30 in
            // 101, and more than 50 otherwise gives 50 in 101.
            if (itemUsed.rarity == Item.Rarity.LEGENDARY)
            {
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 97 : 90))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
                }
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 96 : 90))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(30031));
                }
                if (UnityEngine.Random.Range(0, 101) > (modifierUsed.id == 30031 ? 70 : 50))
                {
                    list.Add(GameManager.instance.itemManager.GetItemById(RUNE_FORGE_ID));
                }
            }
        }
        // Extra upgrade runes depend on tier; tier 1 or lower adds none.
        int add_upgrades = 0;
        if (itemUsed.tier > 1)
        {
            // Integer Range excludes the max, so with 30032 a tier 4 item gives placer 4 and 1 to
            // 3 runes, and with 30031 placer is 3 and gives 1 or 2; tier 2 gives exactly 1 either
            // way.
            int placer = modifierUsed.id == 30031 ? Math.Min(itemUsed.tier, 3) : Math.Min(itemUsed.tier, 5);
            add_upgrades = UnityEngine.Random.Range(1, placer);
        }
        for (int i = 1; i <= add_upgrades; i++)
        {
            list.Add(GameManager.instance.itemManager.GetItemById(RUNE_UPGRADE_ID));
        }
        // A relic always returns 30015, which is one of RelicCreator's catalyst ids; each of the
        // other four rolls on its own, below 20 (20 in 101) with 30031 or below 50 (50 in 101)
        // otherwise.
        if (itemUsed.rarity == Item.Rarity.RELIC)
        {
            list.Add(GameManager.instance.itemManager.GetItemById(30015));
            if (UnityEngine.Random.Range(0, 101) < (modifierUsed.id == 30031 ? 20 : 50))
            {
                list.Add(GameManager.instance.itemManager.GetItemById(30016));
            }
            if (UnityEngine.Random.Range(0, 101) < (modifierUsed.id == 30031 ? 20 : 50))
            {
                list.Add(GameManager.instance.itemManager.GetItemById(30020));
            }
            if (UnityEngine.Random.Range(0, 101) < (modifierUsed.id == 30031 ? 20 : 50))
            {
                list.Add(GameManager.instance.itemManager.GetItemById(30025));
            }
            if (UnityEngine.Random.Range(0, 101) < (modifierUsed.id == 30031 ? 20 : 50))
            {
                list.Add(GameManager.instance.itemManager.GetItemById(30029));
            }
        }
        return list;
    }
    /// <summary>
    /// Valid only with exactly two filled slots: one equipment piece and a 30031 or 30032 modifier.
    /// </summary>
    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 2)
        {
            return false;
        }

        if (GetEquimentCount(inputs) != 1)
        {
            return false;
        }


        // Checks every slot rather than stopping at the first hit; the result is the same, only
        // true or false.
        bool modifierFound = false;
        foreach (ForgeInput input in inputs)
        {
            if (input.item != null)
            {
                if (input.item.id == 30031 || input.item.id == 30032)
                {
                    modifierFound = true;
                }
            }
        }
        if (!modifierFound)
        {
            return false;
        }

        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }

        // Any equipment rarity passes here, relics included; the rarity only changes what
        // GetResults rolls.
        if (index != -1)
        {
            return true;
        }
        return false;
    }
}
public class SmallHealthPotion : BaseMagicForgeRecipe
{
    /// <summary>
    /// Recipe 3 turns items 10002, 10003 and a forge rune into item 7000.
    /// </summary>
    public SmallHealthPotion()
    {
        id = 3;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/SmallHealthPotion");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/SmallHealthPotionDesc");

        requiredItemIds = new List<int>()
        {
            10002,
            10003,
            RUNE_FORGE_ID
        };
    }

    /// <summary>
    /// Returns one item 7000 fetched from itemManager; inputs are not read.
    /// </summary>
    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> list = new List<Item>();
        list.Add(GameManager.instance.itemManager.GetItemById(7000));
        return list;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // A count of exactly 3, with each required id present, rules out extra items.
        if (GetFilledInputsCount(inputs) != 3)
        {
            return false;
        }

        foreach (int id in requiredItemIds)
        {
            if (!inputs.Exists(i => i.item != null && i.item.id == id))
            {
                return false;
            }
        }

        return true;
    }
}
public class SocketCreator : BaseMagicForgeRecipe
{
    /// <summary>
    /// Recipe 16 adds one socket to an equipment piece, consuming five listed catalyst items.
    /// </summary>
    public SocketCreator()
    {
        id = 16;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/SocketCreator");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/SocketCreatorDesc");
        isFillable = true;
        requiredItemTypes = new List<Item.ItemType>()
        {
            Item.ItemType.ARMOR,
            Item.ItemType.BELT,
            Item.ItemType.BOOTS,
            Item.ItemType.CLOAK,
            Item.ItemType.GLOVES,
            Item.ItemType.HAT,
            Item.ItemType.NECKLACE,
            Item.ItemType.RING,
            Item.ItemType.SHIELD,
            Item.ItemType.WEAPON,
            Item.ItemType.BRACERS,

        };
        requiredItemIds = new List<int>()
        {
            30033,
            30029,
            10007,
            10006,
            10004
        };
    }
    /// <summary>
    /// Increments numberOfSockets on the input Item object itself and returns that same object as
    /// the result.
    /// </summary>
    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }
        inputs[index].item.numberOfSockets++;
        List<Item> list = new List<Item>();
        list.Add(inputs[index].item);
        return list;
    }
    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Six filled slots: the equipment plus one slot for each of the five required ids.
        if (GetFilledInputsCount(inputs) != 6)
        {
            return false;
        }

        if (GetEquimentCount(inputs) != 1)
        {
            return false;
        }

        foreach (int id in requiredItemIds)
        {
            if (!inputs.Exists(i => i.item != null && i.item.id == id))
            {
                return false;
            }
        }

        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }

        if (index == -1)
        {
            return false;
        }

        // Items with 3 or more sockets are rejected, so this recipe can raise the count to at most
        // 3.
        if (index != -1)
        {
            if (inputs[index].item.numberOfSockets >= 3)
            {
                return false;
            }
        }


        return true;
    }
}
public class StatUpgrade : BaseMagicForgeRecipe
{
    /// <summary>
    /// Recipe 4 adds 5 to one stat of an equipment piece, chosen by the stone item supplied.
    /// </summary>
    public StatUpgrade()
    {
        id = 4;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/StatUpgrade");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/StatUpgradeDesc");
        isFillable = false;
        requiredItemTypes = new List<Item.ItemType>()
        {
            Item.ItemType.ARMOR,
            Item.ItemType.BELT,
            Item.ItemType.BOOTS,
            Item.ItemType.CLOAK,
            Item.ItemType.GLOVES,
            Item.ItemType.HAT,
            Item.ItemType.NECKLACE,
            Item.ItemType.RING,
            Item.ItemType.SHIELD,
            Item.ItemType.WEAPON,
            Item.ItemType.BRACERS,

        };
    }
    /// <summary>
    /// Each stone present (30008 power, 30009 vitality, 30011 spirit) adds 5 to the matching stat
    /// of the input Item, changed in place and returned.
    /// </summary>
    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }

        if (inputs.Exists(i => i.item != null && i.item.id == 30008))
        {
            //Strenght
            inputs[index].item.addPower += 5;
        }
        if (inputs.Exists(i => i.item != null && i.item.id == 30009))
        {
            //Vitality
            inputs[index].item.addVitality += 5;
        }
        if (inputs.Exists(i => i.item != null && i.item.id == 30011))
        {
            inputs[index].item.addSpirit += 5;
        }

        List<Item> list = new List<Item>();
        list.Add(inputs[index].item);
        return list;
    }
    /// <summary>
    /// With two filled slots, the equipment piece leaves room for only one more item, so a single
    /// +5 is the usual result.
    /// </summary>
    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 2)
        {
            return false;
        }

        // The "> 1" check lets zero equipment through here; the index check below then rejects
        // that case.
        if (GetEquimentCount(inputs) > 1)
        {
            return false;
        }

        if (!inputs.Exists(i => i.item != null && (i.item.id == 30008 || i.item.id == 30009 || i.item.id == 30011)))
        {
            return false;
        }

        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }

        if (index != -1)
        {
            return true;
        }
        return false;
    }
}
public class TierUpgrade : BaseMagicForgeRecipe
{
    /// <summary>
    /// Recipe 5 raises an equipment piece one tier with an upgrade rune, growing each nonzero stat.
    /// </summary>
    public TierUpgrade()
    {
        id = 5;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/TierUpgrade");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/TierUpgradeDesc");
        isFillable = true;
        requiredItemTypes = new List<Item.ItemType>()
        {
            Item.ItemType.ARMOR,
            Item.ItemType.BELT,
            Item.ItemType.BOOTS,
            Item.ItemType.CLOAK,
            Item.ItemType.GLOVES,
            Item.ItemType.HAT,
            Item.ItemType.NECKLACE,
            Item.ItemType.RING,
            Item.ItemType.SHIELD,
            Item.ItemType.WEAPON,
            Item.ItemType.BRACERS,

        };
        requiredItemIds = new List<int>()
        {
            RUNE_UPGRADE_ID
        };
    }
    /// <summary>
    /// Every change is made on the input Item object, which is returned as the only result.
    /// </summary>
    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }
        // Repeats the tier cap from IsValid; at tier 8 or above the item comes back unchanged.
        if (inputs[index].item.tier < 8)
        {
            // Only stats that are already nonzero grow; each gain is computed from that stat's
            // current value and the item level.
            if (inputs[index].item.defense != 0)
            {
                inputs[index].item.defense += GetAdditionalStatValue(inputs[index].item, inputs[index].item.defense);
            }
            if (inputs[index].item.addDefense != 0)
            {
                inputs[index].item.addDefense += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addDefense);
            }
            if (inputs[index].item.addDexterity != 0)
            {
                inputs[index].item.addDexterity += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addDexterity);
            }
            if (inputs[index].item.addPower != 0)
            {
                inputs[index].item.addPower += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addPower);
            }
            if (inputs[index].item.addSpirit != 0)
            {
                inputs[index].item.addSpirit += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addSpirit);
            }
            if (inputs[index].item.addVitality != 0)
            {
                inputs[index].item.addVitality += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addVitality);
            }
            if (inputs[index].item.addLuck != 0)
            {
                inputs[index].item.addLuck += GetAdditionalStatValue(inputs[index].item, inputs[index].item.addLuck);
            }
            // Damage uses divider 7 instead of the default 4, so it grows more slowly relative to
            // its size.
            if (inputs[index].item.damageMin != 0)
            {
                inputs[index].item.damageMin += GetAdditionalStatValue(inputs[index].item, inputs[index].item.damageMin, 7, 12);
            }
            if (inputs[index].item.damageMax != 0)
            {
                inputs[index].item.damageMax += GetAdditionalStatValue(inputs[index].item, inputs[index].item.damageMax, 7, 12);
            }
            
            // Tier rises after the stats; GetAdditionalStatValue reads level, not tier, so this
            // order does not change the gains.
            inputs[index].item.tier++;
        }
        List<Item> list = new List<Item>();
        list.Add(inputs[index].item);
        return list;
    }

    /// <summary>
    /// The gain is baseValue / divider, raised to at least 1 and then capped by the smaller of a
    /// quarter of baseValue and the item level, with 20 as the top limit; defense 40 at level 15
    /// gives d 10, cap 10, and 40 / 4 = 10, so the gain is 10.
    /// </summary>
    private int GetAdditionalStatValue(Item _item, int baseValue, float divider = 4, int maxAdd = 10)
    {
        // The maxAdd argument is reassigned here from d and the item level, whatever value was
        // passed in; damage 60 at level 5 gives cap 5, so 60 / 7 ≈ 8.57 drops to 5.
        int d = (int)(baseValue * 0.25f);
        int levelOfItem = _item.level;
        if (d < levelOfItem)
        {
            maxAdd = d;
        }
        else
        {
            maxAdd = levelOfItem;
        }
        if (maxAdd > 20)
        {
            maxAdd = 20;
        }
        float nAdditionalValue = (baseValue / divider);
        // The floor runs before the cap, so the cap wins when it is below 1: baseValue 3 gives d
        // 0, cap 0 and a gain of 0.
        if (nAdditionalValue < 1) nAdditionalValue = 1;
        if (nAdditionalValue > maxAdd) nAdditionalValue = maxAdd;
        return (int)nAdditionalValue;
    }
    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 2)
        {
            return false;
        }

        if (GetEquimentCount(inputs) > 1)
        {
            return false;
        }

        foreach (int id in requiredItemIds)
        {
            if (!inputs.Exists(i => i.item != null && i.item.id == id))
            {
                return false;
            }
        }

        int index = -1;
        foreach (var requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1) break;
        }

        if (index == -1)
        {
            return false;
        }

        // Tier 8 is the ceiling; an item already at 8 or higher cannot be upgraded.
        if (inputs[index].item.tier >= 8)
        {
            return false;
        }


        return true;
    }
}
public class WaveOfRenewal : BaseMagicForgeRecipe
{
    /// <summary>
    /// Recipe 12 turns a forge rune and four 30030 items into item 50002.
    /// </summary>
    public WaveOfRenewal()
    {
        id = 12;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/WaveOfRenewal");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/WaveOfRenewalDesc");
        isFillable = true;
        // 30030 appears four times, so matching must count duplicates; a plain Exists check per id
        // would accept a single 30030.
        requiredItemIds = new List<int>()
        {
            RUNE_FORGE_ID,
            30030,
            30030,
            30030,
            30030
        };
    }
    /// <summary>
    /// Returns one item 50002 from itemManager; inputs are not read.
    /// </summary>
    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> list = new List<Item>();
        list.Add(GameManager.instance.itemManager.GetItemById(50002));
        return list;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 5)
        {
            return false;
        }

        int amount = 0;
        // Works on a copy so that removing matched ids leaves requiredItemIds intact for later
        // calls.
        List<int> notYetMatched = new List<int>(requiredItemIds);

        foreach (ForgeInput input in inputs)
        {
            if (input.item != null)
            {
                // Each slot uses up one entry of the list, so the rune and the four 30030 items
                // must all be there.
                if (notYetMatched.Remove(input.item.id))
                {
                    amount++;
                }
            }
        }

        // All five entries must be used up; a rune, three 30030 and one other item give amount 4
        // and fail.
        if (amount != requiredItemIds.Count)
        {
            return false;
        }

        return true;
    }
}
