/*
 * Turns the five listed ids, the forge rune among them, into one fixed item fetched by id 7008.
 * Unlike the other fixed recipes, it takes the slot count from the id list.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;


public class LargeHastePotion : BaseMagicForgeRecipe
{
    public LargeHastePotion()
    {
        id = 7;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/LargeHastePotion");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/LargeHastePotionDesc");

        requiredItemIds = new List<int>(){
            30004,
            30005,
            30006,
            30007,
            BaseMagicForgeRecipe.RUNE_FORGE_ID
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(7008));

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Exactly as many filled slots as required ids, so extra items do not pass.
        if (GetFilledInputsCount(inputs) != requiredItemIds.Count)
        {
            return false;
        }

        // Every listed id must appear in some filled slot. For example, 30004, 30005, 30006, 30006
        // and the rune fill five slots but miss 30007 and fail.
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
