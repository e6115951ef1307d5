/*
 * Merges four socket gems sharing one special ability, plus the forge rune, into one gem with that
 * ability at the next rarity. IsValid needs five filled slots with the rune and at least four
 * gems, hence exactly four, and then checks every gem against the first gem's ability. GetResults
 * takes the ability from the first gem slot, raises the lowest rarity among the filled slots by
 * one step, and asks the item manager for a matching gem.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class GemstoneUpgrade : BaseMagicForgeRecipe
{
    public GemstoneUpgrade()
    {
        id = 15;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/GemstoneUpgrade");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/GemstoneUpgradeDesc");

        isFillable = true;

        requiredItemTypes = new List<Item.ItemType>(){
            Item.ItemType.EQUIPMENT_SOCKET_GEM,
        };

        requiredItemIds = new List<int>(){
            BaseMagicForgeRecipe.RUNE_FORGE_ID
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        int gemIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM);

        // The minimum covers every filled slot, the rune included. Gems at RARE, RARE, EPIC and
        // RARE give RARE here, which becomes EPIC below.
        Item.Rarity minRarity = inputs.Where(input => input.item != null).ToList().Min(input => input.item.rarity);
        Item.Rarity newRarity = Item.Rarity.POOR;

        switch (minRarity)
        {
            case Item.Rarity.POOR:
                newRarity = Item.Rarity.COMMON;
                break;

            case Item.Rarity.COMMON:
                newRarity = Item.Rarity.UNCOMMON;
                break;

            case Item.Rarity.UNCOMMON:
                newRarity = Item.Rarity.RARE;
                break;

            case Item.Rarity.RARE:
                newRarity = Item.Rarity.EPIC;
                break;

            case Item.Rarity.EPIC:
                newRarity = Item.Rarity.LEGENDARY;
                break;

            // Unlike the equipment recipe, this ladder continues past legendary to relic, which
            // then maps to itself.
            case Item.Rarity.LEGENDARY:
                newRarity = Item.Rarity.RELIC;
                break;

            case Item.Rarity.RELIC:
                newRarity = Item.Rarity.RELIC;
                break;
        }

        results.Add(GameManager.instance.itemManager.GetSpecialAbilityItemWithRarity(inputs[gemIndex].item.specialAbility, newRarity));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 5)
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

        int itemCounter = 0;
        foreach (ForgeInput input in inputs)
        {
            if (requiredItemTypes.FindIndex(it => input.item != null && it == input.item.itemType) != -1)
            {
                itemCounter++;
            }
        }

        if (itemCounter < 4)
        {
            return false;
        }

        // The first gem sets the reference ability. Three gems of one ability and one of another
        // fail here, even though the count of four passed.
        int gemstoneIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM);
        Item.SpecialAbility specialAbility = inputs[gemstoneIndex].item.specialAbility;

        foreach (ForgeInput input in inputs)
        {
            if (input.item != null && input.item.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM)
            {
                if (input.item.specialAbility != specialAbility)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
