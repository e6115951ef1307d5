/*
 * Defines one forge recipe that needs five specific items. IsValid accepts the inputs only when
 * exactly five slots are filled and each listed id appears in some slot. GetResults always yields
 * one item, looked up by id.
 */
using System.Collections.Generic;
using UnityEngine;

public class AirElementOrb : BaseMagicForgeRecipe
{
    public AirElementOrb()
    {
        this.id = 11;
        this.recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/AirElementOrb");
        this.recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/AirElementOrbDesc");
        this.requiredItemIds = new List<int> { 30021, 30022, 30023, 30024, RUNE_FORGE_ID };
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();
        results.Add(GameManager.instance.itemManager.GetItemById(30025));
        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        int num = GetFilledInputsCount(inputs);

        // If the five listed ids differ, five filled slots that each contain one of them can hold
        // nothing else.
        if (num != 5)
        {
            return false;
        }

        foreach (var itemId in this.requiredItemIds)
        {
            if (!inputs.Exists(i => i.item != null && i.item.id == itemId))
            {
                return false;
            }
        }
        return true;
    }
}
