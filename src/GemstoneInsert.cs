/*
 * Puts one gemstone into the first free socket of an equipment piece. IsValid demands exactly two
 * filled slots with at most one equipment piece, a gem whose id is one of 60000 through 60022, a
 * base equipment piece, and a positive GetEmptySocketAmount on that piece. GetResults writes the
 * gem's id into the base item taken from the inputs and returns that same item, so the result is
 * the input object changed in place. It indexes both slots without checks and depends on IsValid
 * having passed.
 */
using System.Collections.Generic;
using UnityEngine;


public class GemstoneInsert : BaseMagicForgeRecipe
{
    public GemstoneInsert()
    {
        id = 14;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/GemstoneInsert");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/GemstoneInsertDesc");

        isFillable = false;

        // Both methods take the base slot as the first match in this list order.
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
    }

    public override List<Item> GetResults(List<ForgeInput> inputs)
    {
        List<Item> results = new List<Item>();

        int _baseItemIndex = -1;
        foreach (Item.ItemType requiredItemType in requiredItemTypes)
        {
            _baseItemIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (_baseItemIndex != -1)
            {
                break;
            }
        }

        // Matches the 23 ids from 60000 to 60022. IsValid repeats the same list, so the two must
        // be kept in step.
        int gemstoneIndex = inputs.FindIndex(i => i.item != null && (
            i.item.id == 60000 ||
            i.item.id == 60001 ||
            i.item.id == 60002 ||
            i.item.id == 60003 ||
            i.item.id == 60004 ||
            i.item.id == 60005 ||
            i.item.id == 60006 ||
            i.item.id == 60007 ||
            i.item.id == 60008 ||
            i.item.id == 60009 ||
            i.item.id == 60010 ||
            i.item.id == 60011 ||
            i.item.id == 60012 ||
            i.item.id == 60013 ||
            i.item.id == 60014 ||
            i.item.id == 60015 ||
            i.item.id == 60016 ||
            i.item.id == 60017 ||
            i.item.id == 60018 ||
            i.item.id == 60019 ||
            i.item.id == 60020 ||
            i.item.id == 60021 ||
            i.item.id == 60022)
        );

        // Add Gemstone to first empty Socket
        if (inputs[_baseItemIndex].item.socket1ItemId == 0)
        {
            // A socket id of 0 marks it empty. The chain stops at the first empty socket, so
            // sockets fill in order 1 to 5, and an item with all five set is returned unchanged.
            inputs[_baseItemIndex].item.socket1ItemId = inputs[gemstoneIndex].item.id;
        }
        else if (inputs[_baseItemIndex].item.socket2ItemId == 0)
        {
            inputs[_baseItemIndex].item.socket2ItemId = inputs[gemstoneIndex].item.id;
        }
        else if (inputs[_baseItemIndex].item.socket3ItemId == 0)
        {
            inputs[_baseItemIndex].item.socket3ItemId = inputs[gemstoneIndex].item.id;
        }
        else if (inputs[_baseItemIndex].item.socket4ItemId == 0)
        {
            inputs[_baseItemIndex].item.socket4ItemId = inputs[gemstoneIndex].item.id;
        }
        else if (inputs[_baseItemIndex].item.socket5ItemId == 0)
        {
            inputs[_baseItemIndex].item.socket5ItemId = inputs[gemstoneIndex].item.id;
        }

        // The returned item is the same object the base input slot still holds.
        results.Add(inputs[_baseItemIndex].item);

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 2)
        {
            return false;
        }

        // Rejects two equipment pieces. A gem plus another non-equipment item passes here but is
        // rejected by the base item search below.
        if (GetEquimentCount(inputs) > 1)
        {
            return false;
        }

        if (!inputs.Exists(i => i.item != null && (
            i.item.id == 60000 ||
            i.item.id == 60001 ||
            i.item.id == 60002 ||
            i.item.id == 60003 ||
            i.item.id == 60004 ||
            i.item.id == 60005 ||
            i.item.id == 60006 ||
            i.item.id == 60007 ||
            i.item.id == 60008 ||
            i.item.id == 60009 ||
            i.item.id == 60010 ||
            i.item.id == 60011 ||
            i.item.id == 60012 ||
            i.item.id == 60013 ||
            i.item.id == 60014 ||
            i.item.id == 60015 ||
            i.item.id == 60016 ||
            i.item.id == 60017 ||
            i.item.id == 60018 ||
            i.item.id == 60019 ||
            i.item.id == 60020 ||
            i.item.id == 60021 ||
            i.item.id == 60022)
        ))
        {
            return false;
        }

        int _baseItemIndex = -1;
        foreach (Item.ItemType requiredItemType in requiredItemTypes)
        {
            _baseItemIndex = inputs.FindIndex(i => i.item != null && i.item.itemType == requiredItemType);
            if (_baseItemIndex != -1)
            {
                break;
            }
        }

        if (_baseItemIndex == -1)
        {
            return false;
        }

        if (inputs[_baseItemIndex].item.GetEmptySocketAmount() <= 0)
        {
            return false;
        }

        return true;
    }
}
