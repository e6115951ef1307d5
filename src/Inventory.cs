/*
 * Holds one container's gold, slotted items and stack counts. Items sit in itemsDictionary keyed
 * by slot number, and itemsCount holds a total per item id for stackable items. Used space is the
 * number of occupied slots, compared with numberOfSlots, which starts at 25.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class Inventory
{
    public int goldAmount;

    public Dictionary<int, int> itemsCount = new Dictionary<int, int>();
    public List<Item> items = new List<Item>();

    public Dictionary<int, Item> itemsDictionary = new Dictionary<int, Item>();


    public int numberOfSlots = 25;

    public Inventory()
    {
    }

    public int GetNumberOfSlots()
    {
        return numberOfSlots;
    }
    public void SetNumberOfSlots(int numberOfSlots)
    {
        this.numberOfSlots = numberOfSlots;
    }

    public int GetUsedSpace()
    {

        return itemsDictionary.Count;
    }

    /// <summary>
    /// Scans every occupied slot and compares the item id, so cost grows with the number of slots
    /// in use.
    /// </summary>
    public bool IsItemInInventory(int _itemToFindId)
    {
        foreach (KeyValuePair<int, Item> pair in itemsDictionary)
        {
            if(_itemToFindId == pair.Value.id)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the slot of the first match found while enumerating the dictionary, or -1 when the
    /// id is in no slot.
    /// </summary>
    public int GetItemSlotId(int _itemToFindId)
    {
        foreach (KeyValuePair<int, Item> pair in itemsDictionary)
        {
            if (_itemToFindId == pair.Value.id)
            {
                return pair.Key;
            }
        }

        return -1;
    }

    public Item GetItemAtSlotId(int _slotId)
    {
        if(itemsDictionary.ContainsKey(_slotId))
        {
            return itemsDictionary[_slotId];
        }
        return null;
    }

    /// <summary>
    /// An id the item manager does not know is reported as 1. A stackable item returns its
    /// itemsCount total, or 0 if absent. A non-stackable item returns 1 or 0 depending on whether
    /// it is present, even when several slots hold copies.
    /// </summary>
    public int GetItemCount(int _itemId)
    {
        Item item = GameManager.instance.itemManager.GetItemById(_itemId);

        if (item == null)
        {
            return 1;
        }

        if (item.isStackable)
        {
            if (itemsCount.ContainsKey(_itemId))
            {
                return itemsCount[_itemId];
            }
            else
            {
                return 0;
            }
        }
        else
        {
            if (IsItemInInventory(item.id) == true)
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
    }



}
