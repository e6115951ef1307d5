/*
 * Turns exactly four specific items, the forge rune among them, into one fixed item fetched by id
 * from the item manager.
 */
using System.Collections.Generic;
using UnityEngine;


public class ChitinStone : BaseMagicForgeRecipe
{
    public ChitinStone()
    {
        id = 9;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/ChitinStone");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/ChitinStoneDesc");

        requiredItemIds = new List<int>(){
            30017,
            30018,
            30019,
            BaseMagicForgeRecipe.RUNE_FORGE_ID
        };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        results.Add(GameManager.instance.itemManager.GetItemById(30020)); // Chitin Stone

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        // With exactly four filled slots and four distinct required ids, each slot must hold one
        // of them. Two 30017 items, for example, leave one listed id absent, and the loop below
        // rejects the set.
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
