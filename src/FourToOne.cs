/*
 * Takes four equipment pieces plus the forge rune and generates one new piece through the item
 * manager. IsValid accepts only five filled slots holding the rune and at least four equipment
 * items, which means exactly four pieces. GetResults averages their levels, raises the lowest
 * rarity by one step, and keeps the equipment type only when all four share it. GetResults indexes
 * the inputs without checking for a match, so it relies on IsValid having passed first.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class FourToOne : BaseMagicForgeRecipe
{
    public FourToOne()
    {
        id = 1;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/FourToOne");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/FourToOneDesc");

        isFillable = true;

        requiredItemTypes = new List<Item.ItemType>(){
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
            Item.ItemType.BRACERS
        };

        requiredItemIds = new List<int>(){
            BaseMagicForgeRecipe.RUNE_FORGE_ID
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        int index = -1;
        // The first type in requiredItemTypes order that appears in the inputs picks the reference
        // slot. With a ring and armor present, the armor slot wins because ARMOR is listed first.
        foreach (Item.ItemType requiredItemType in requiredItemTypes)
        {
            index = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (index != -1)
            {
                break;
            }
        }

        Item.ItemType itemType = inputs[index].item.itemType;
        bool sameItemTypeGiven = true;

        int averageLevel = 0;

        foreach (ForgeInput input in inputs)
        {
            if (requiredItemTypes.FindIndex(it => input.item != null && it == input.item.itemType) != -1)
            {
                averageLevel += input.item.level;

                if (input.item.itemType != itemType)
                    sameItemTypeGiven = false;
            }
        }

        // Divides by four because IsValid allows exactly four equipment pieces. Integer division
        // truncates, so levels 10, 11, 11 and 12 sum to 44 and give 11, while 10, 10, 10 and 11
        // sum to 41 and give 10.
        averageLevel /= 4;

        // Stays null when the pieces have mixed types, so only a set of one type passes a type to
        // the generator.
        Item.ItemType? chosenItemType = null;

        if (sameItemTypeGiven)
        {
            chosenItemType = inputs[index].item.itemType;
        }

        // The minimum is taken over every filled slot, the rune included.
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

            // Legendary is the top step here and maps to itself.
            case Item.Rarity.LEGENDARY:
                newRarity = Item.Rarity.LEGENDARY;
                break;
        }

        results.Add(GameManager.instance.itemManager.GenerateItemForLevel(averageLevel, newRarity, chosenItemType));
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

        return true;
    }
}
