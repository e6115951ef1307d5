/*
 * Turns exactly four fixed-id items, one of them the forge rune, into one fixed item from the item
 * manager.
 */
using System.Collections.Generic;
using UnityEngine;


public class KurewanRune : BaseMagicForgeRecipe
{
    public KurewanRune()
    {
        id = 10;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/KurewanRune");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/KurewanRuneDesc");

        requiredItemIds = new List<int>(){
            30026,
            30027,
            30028,
            BaseMagicForgeRecipe.RUNE_FORGE_ID
        };
    }


    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(30029)); // Kurewan Rune

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // Four slots against four distinct ids leave no room for extras. A duplicate such as two
        // 30026 items means one listed id is absent, and the loop below rejects the set.
        if (GetFilledInputsCount(inputs) != 4)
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
