/*
 * Plain holder tying an equipment slot id to the name of its scene object and the item type that
 * slot allows.
 */
using UnityEngine;

internal class SlotData
{
    public CharacterSheetManager.SlotId slotId;
    public string gameObjectName;
    public Item.ItemType allowedItemType;

    public SlotData(CharacterSheetManager.SlotId slotId, string gameObjectName, Item.ItemType allowedItemType)
    {
        this.slotId = slotId;
        this.gameObjectName = gameObjectName;
        this.allowedItemType = allowedItemType;
    }
}
