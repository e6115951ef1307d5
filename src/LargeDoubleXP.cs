/*
 * Turns exactly five fixed-id items, the forge rune among them, into one fixed item fetched by id
 * 7006.
 */
using System.Collections.Generic;
using UnityEngine;


public class LargeDoubleXP : BaseMagicForgeRecipe
{
    public LargeDoubleXP()
    {
        id = 6;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/LargeDoubleXP");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/LargeDoubleXPDesc");

        requiredItemIds = new List<int>(){
            30003,
            30006,
            30007,
            30010,
            BaseMagicForgeRecipe.RUNE_FORGE_ID
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(7006));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Five slots for five distinct ids, so each slot must hold a different listed id. A
        // duplicate or any unlisted item leaves some id absent and fails.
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

        return true;
    }
}
