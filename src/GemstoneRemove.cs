/*
 * Strips every gemstone from one equipment piece. IsValid needs exactly four filled slots: one
 * equipment piece plus the three required ids, and the piece must have at least one nonzero
 * socket. GetResults sets all five socket ids to 0 on the input item itself and returns only that
 * item, so no gem items come back as results.
 */
using System.Collections.Generic;
using UnityEngine;


public class GemstoneRemove : BaseMagicForgeRecipe
{
    public GemstoneRemove()
    {
        id = 17;
        recipeName = I2.Loc.LocalizationManager.GetTranslation("Recipe/GemstoneRemove");
        recipeDescription = I2.Loc.LocalizationManager.GetTranslation("Recipe/GemstoneRemoveDesc");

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
            10008,
            10005,
            30021,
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

        Item _item = inputs[_baseItemIndex].item;

        _item.socket1ItemId = 0;
        _item.socket2ItemId = 0;
        _item.socket3ItemId = 0;
        _item.socket4ItemId = 0;
        _item.socket5ItemId = 0;

        results.Add(_item);

        return results;
    }

    public override bool IsValid(List<ForgeInput> inputs)
    {
        if (GetFilledInputsCount(inputs) != 4)
        {
            return false;
        }

        // Exactly one piece, so the base slot found below is unambiguous.
        if (GetEquimentCount(inputs) != 1)
        {
            return false;
        }

        // With four slots and one equipment piece, these three ids must fill the other three
        // slots, one each.
        foreach (int id in requiredItemIds)
        {
            if (!inputs.Exists(i => i.item != null && i.item.id == id))
            {
                return false;
            }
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

        // An item whose five socket ids are all 0 has nothing to remove and is rejected.
        if (inputs[_baseItemIndex].item.socket1ItemId == 0 &&
            inputs[_baseItemIndex].item.socket2ItemId == 0 &&
            inputs[_baseItemIndex].item.socket3ItemId == 0 &&
            inputs[_baseItemIndex].item.socket4ItemId == 0 &&
            inputs[_baseItemIndex].item.socket5ItemId == 0
        )
        {
            return false;
        }

        return true;
    }
}
