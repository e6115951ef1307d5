/*
 * Manages the NPC's trade inventory and its UI list. Inventory keeps itemsDictionary, mapping slot
 * index to item, and itemsCount, mapping item id to amount for stackable items, so a stackable
 * item takes one slot however many are held. AddItem, RemoveItemAtSlot, Reorder and SellItemToNpc
 * edit these two collections. BuildSlots creates one UI slot per inventory slot, and
 * UpdateInventory copies slot i into UI child i.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class NpcInventoryManager
{
    public Inventory inventory;

    protected GameManager gameManager;

    private GameObject inventorySlots;

    /// <summary>
    /// Starts with 50 slots and finds GameManager and "InventoryVerticalSlotsNpc" by name, so both
    /// objects must exist when this is constructed.
    /// </summary>
    public NpcInventoryManager()
    {
        inventory = new Inventory();

        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        inventorySlots = GameObject.Find("InventoryVerticalSlotsNpc");

        inventory.SetNumberOfSlots(50);
    }

    public void SetInventory(Inventory inventory)
    {
        this.inventory = inventory;
    }

    /// <summary>
    /// Counts occupied slots, not units: 50 slots holding three entries leave 47, even if one entry
    /// is a stack of 20.
    /// </summary>
    public int GetEmptySpaceCount()
    {
        return inventory.GetNumberOfSlots() - inventory.itemsDictionary.Count;
    }

    /// <summary>
    /// A stackable item already held returns its current slot so the amounts merge; anything else
    /// gets the first empty slot, or -1 when the inventory is full.
    /// </summary>
    public int GetFirstAvailableSlotForItem(Item itemToAdd)
    {
        if (itemToAdd.IsStackable() && inventory.IsItemInInventory(itemToAdd.id))
        {
            return inventory.GetItemSlotId(itemToAdd.id);
        }

        return GetFirstEmptySlot();
    }

    public int GetFirstEmptySlot()
    {
        for (int i = 0; i < inventory.GetNumberOfSlots(); i++)
        {
            if (inventory.GetItemAtSlotId(i) == null)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// A slotId of -1 means choose automatically, and false is returned only when that choice finds
    /// no slot. For a stackable item already held, only its count grows (5 plus 3 becomes 8) and
    /// slotId is ignored.
    /// </summary>
    public bool AddItem(Item item, int amountToAdd = 1, int slotId = -1)
    {
        if (slotId == -1)
        {
            slotId = GetFirstAvailableSlotForItem(item);

            if (slotId == -1)
            {
                return false;
            }
        }

        if (item.IsStackable())
        {
            if (inventory.IsItemInInventory(item.id))
            {
                inventory.itemsCount[item.id] += amountToAdd;
            }
            else
            {
                inventory.itemsDictionary.Add(slotId, item);
                inventory.itemsCount.Add(item.id, amountToAdd);
            }
        }
        else
        {
            inventory.itemsDictionary.Add(slotId, item);
        }

        return true;
    }

    public void RemoveAll()
    {
        inventory.itemsDictionary.Clear();
        inventory.itemsCount.Clear();
    }

    /// <summary>
    /// Pairs are copied first because the dictionary is then cleared. They are reinserted under
    /// keys 0, 1, 2 in enumeration order, so slots {0, 4, 7} become {0, 1, 2}; itemsCount is keyed
    /// by id and needs no change.
    /// </summary>
    public void Reorder()
    {
        Dictionary<int, Item> reorderedTempList = inventory.itemsDictionary.ToDictionary(x => x.Key, x => x.Value);

        inventory.itemsDictionary.Clear();

        int newKey = 0;
        foreach (var item in reorderedTempList)
        {
            inventory.itemsDictionary.Add(newKey, item.Value);
            newKey++;
        }

        UpdateInventory();
    }

    public void RemoveItemAtSlot(int slotId, int amountToRemove = -1)
    {
        Item itemToRemove = GetItemAtSlot(slotId);

        // Items with these ids and lucky chest items are never removed; the call returns without
        // doing anything.
        if (itemToRemove.id == 30031) return;
        if (itemToRemove.id == 30032) return;
        if (itemToRemove.id == 50001) return;
        if (itemToRemove.id == 30002) return;
        if (itemToRemove.id == 30001) return;
        if (itemToRemove.specialAbility == Item.SpecialAbility.LUCKY_CHEST) return; // Lucky chest

        if (itemToRemove.IsStackable())
        {
            // An amount of -1 drops the whole stack. Any other amount takes away one unit and
            // empties the slot once the count reaches zero, so a count of 1 becomes 0 and the slot
            // is freed.
            if (amountToRemove == -1)
            {
                inventory.itemsCount.Remove(itemToRemove.id);
                inventory.itemsDictionary.Remove(slotId);

                return;
            }

            inventory.itemsCount[itemToRemove.id]--;

            if (inventory.itemsCount[itemToRemove.id] <= 0)
            {
                inventory.itemsCount.Remove(itemToRemove.id);
                inventory.itemsDictionary.Remove(slotId);
            }
        }
        else
        {
            inventory.itemsDictionary.Remove(slotId);
        }
    }

    public Item GetItemAtSlot(int slotId)
    {
        return inventory.itemsDictionary[slotId];
    }

    private int GetNextEmptySlotId()
    {
        return inventory.GetUsedSpace() + 1;
    }

    /// <summary>
    /// The total count of this item id in the player's inventory is read before removal. Sell value
    /// times that total is paid, and the same total is added to the NPC: a value of 4 with 5 held
    /// gives 20 gold.
    /// </summary>
    public void SellItemToNpc(Item item, int fromSlotId)
    {
        if (item.IsSellable())
        {
            int itemAllCount = GameManager.instance.inventoryManager.inventory.GetItemCount(item.id);
            GameManager.instance.inventoryManager.RemoveItemAtSlot(fromSlotId);
            GameManager.instance.inventoryManager.AddGold(item.GetSellValue() * itemAllCount);
            gameManager.ShowNpcPanelMessage("Item sold for " + (item.GetSellValue() * itemAllCount) + " gold.");

            GameManager.instance.npcInventoryManager.AddItem(item, itemAllCount);
            GameManager.instance.npcInventoryManager.UpdateInventory();

            gameManager.audioManager.DropPickup();
        }
        else
        {
            gameManager.ShowNpcPanelMessage(gameManager.openedNpc.fancyName + " doesn't want to buy this item.");
        }
    }

    /// <summary>
    /// Each UI slot gets its index through InventoryDropzoneNpc. This must run before
    /// UpdateInventory, which walks these children, and calling it again adds another full set.
    /// </summary>
    public void BuildSlots()
    {
        Object inventorySlot = Resources.Load("InventoryElementVerticalNpc");

        for (int i = 0; i < inventory.GetNumberOfSlots(); i++)
        {
            GameObject newSlot = Object.Instantiate(inventorySlot, Vector3.zero, Quaternion.identity) as GameObject;
            newSlot.transform.SetParent(inventorySlots.transform);
            newSlot.transform.GetComponent<InventoryDropzoneNpc>().slotId = i;

            newSlot.transform.GetComponent<RectTransform>().localScale = new Vector2(1, 1);
        }
    }

    public void UpdateInventory()
    {
        int childCount = inventorySlots.transform.childCount;
        for (int i = 0; i < childCount; i++)
        {
            Transform iSlot = inventorySlots.transform.GetChild(i);
            GameObject item = iSlot.Find("Image").gameObject;
            Text tItemName = iSlot.Find("Text1").GetComponent<Text>();
            Text tItemDescription = iSlot.Find("Text2").GetComponent<Text>();
            Text tItemStatsDescription = iSlot.Find("Text3").GetComponent<Text>();

            Image itemImage = item.GetComponent<Image>();
            ItemDraggable itemDraggable = item.GetComponent<ItemDraggable>();

            Item ii = GameManager.instance.npcInventoryManager.inventory.GetItemAtSlotId(i);
            if (ii != null)
            {
                int itemCount = inventory.GetItemCount(ii.id);

                itemImage.enabled = true;
                itemImage.sprite = GameManager.instance.itemsAtlas.GetSprite(ii.image);
                itemDraggable.SetItem(ii);
                // The piece count is appended only when it is above one, for example " (3
                // pieces)".
                tItemName.text = ii.GetColoredName() +
                                 (itemCount > 1 ? " (" + itemCount + " pieces)" : "");
                tItemDescription.text = ii.GetMainDescription("npcInventory");
                tItemStatsDescription.text = ii.GetStatsDescription();
            }
            else
            {
                itemImage.enabled = false;
                itemImage.sprite = null;
                itemDraggable.SetItem(null);
                tItemName.text = "";
                tItemDescription.text = "";
                tItemStatsDescription.text = "";
            }
        }
    }
}
