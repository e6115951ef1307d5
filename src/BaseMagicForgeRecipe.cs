/*
 * Defines the common form of a forge recipe. Each subclass constructor sets an id, a localized
 * name and description, and the item ids or item types it needs. IsValid then checks a list of
 * forge input slots, and GetResults builds what the forge produces. The two protected helpers
 * count slots by their content, so an empty slot (a null item) never counts toward a recipe.
 */
using System.Collections.Generic;
using UnityEngine;


public abstract class BaseMagicForgeRecipe
{
    #region StaticVariables
    public const int RUNE_FORGE_ID = 30001;
    public const int RUNE_UPGRADE_ID = 30002;
    #endregion

    public int id;
    public string recipeName = "n/a";
    public string recipeDescription = "n/a";

    public bool isSalvageRecipe = false;
    public bool isFillable = true;

    public List<Item.ItemType> requiredItemTypes;
    public List<int> requiredItemIds;

    public abstract List<Item> GetResults(List<ForgeInput> inputs);

    public abstract bool IsValid(List<ForgeInput> inputs);

    protected int GetFilledInputsCount(List<ForgeInput> inputs)
    {
        int count = 0;
        foreach (ForgeInput input in inputs)
        {
            if (input.item != null)
            {
                count++;
            }
        }

        return count;
    }

    protected int GetEquimentCount(List<ForgeInput> inputs)
    {
        // Counts only filled slots whose type is one of the eleven equipment types. For example, a
        // weapon, a ring and a gem give 2.
        return inputs.FindAll
        (i =>
            i.item != null && (
                i.item.itemType == Item.ItemType.ARMOR ||
                i.item.itemType == Item.ItemType.BELT ||
                i.item.itemType == Item.ItemType.BOOTS ||
                i.item.itemType == Item.ItemType.CLOAK ||
                i.item.itemType == Item.ItemType.GLOVES ||
                i.item.itemType == Item.ItemType.HAT ||
                i.item.itemType == Item.ItemType.NECKLACE ||
                i.item.itemType == Item.ItemType.RING ||
                i.item.itemType == Item.ItemType.SHIELD ||
                i.item.itemType == Item.ItemType.WEAPON ||
                i.item.itemType == Item.ItemType.BRACERS
            )
        ).Count;
    }
}
