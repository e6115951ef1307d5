/*
 * Consumes exactly three fixed-id items, the forge rune included, and yields one fixed item
 * fetched by id.
 */
using System.Collections.Generic;
using UnityEngine;


public class HealthPotion : BaseMagicForgeRecipe
{
    public HealthPotion()
    {
        id = 2;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/HealthPotion");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/HealthPotionDesc");

        requiredItemIds = new List<int>(){
            30003,
            30006,
            BaseMagicForgeRecipe.RUNE_FORGE_ID
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(7004)); // Health Potion

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Three filled slots against three distinct required ids mean each slot must hold one of
        // them, so any extra or duplicate item fails the id loop.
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
