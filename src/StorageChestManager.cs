/*
 * Keeps the contents of a storage chest and drives its UI panel. The Inventory in storage maps
 * slot numbers to items and, for stackable items only, item ids to amounts. Adding, swapping,
 * removing and sorting edit both maps together, take capacity from GetNumberOfSlots, and then call
 * UpdateSlots so each slot element re-reads its index. Opening and closing the panel move the
 * shared inventory background between the storage and inventory containers, so the two calls
 * should be paired.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class StorageChestManager : MonoBehaviour
{
    /// <summary>
    /// Single live instance, set in Awake; other scripts such as the page buttons reach the chest
    /// through it.
    /// </summary>
    public static StorageChestManager instance;
    public GameObject storageChestPanelGo;
    public GameObject storageChestElementPrefab;
    public Transform inventoryContainerTransform;
    public Transform chestInventoryContainerTransform;
    public TextMeshProUGUI spaceAmountText;

    public Inventory storage = new Inventory();

    private bool isStorageChestOpen = false;

    private void Awake()
    {
        // A second copy destroys itself before taking over, so the first manager and its storage
        // stay in use.
        if (instance != null)
        {
            Destroy(gameObject);
            return;
        }

        instance = this;

        // The panel starts hidden until OpenStorageChestPanel shows it.
        storageChestPanelGo.SetActive(false);
    }

    public void SetInventoryAfterLoadGame(Inventory _inventoryToSet)
    {
        // The loaded slot map is taken as is, but the count map is replaced only when the save
        // carries one; otherwise the counts already held here stay.
        storage.itemsDictionary = _inventoryToSet.itemsDictionary;
        if (_inventoryToSet.itemsCount != null)
        {
            storage.itemsCount = _inventoryToSet.itemsCount;
        }
    }

    /// <summary>
    /// Turns stackable items stored one per slot without a count entry into single stacks. Example:
    /// a stackable item with id 7 sits in slots 0, 3 and 5 and has no count for id 7; it gets one
    /// temp entry with amount 3, slots 0, 3 and 5 are removed, and AddItem stores it once with
    /// amount 3 in the slot GetFirstAvailableSlotForItem picks.
    /// </summary>
    public void MigrateOldNotStackableItems()
    {
        Dictionary<Item, int> tempDiconary = new Dictionary<Item, int>();
        List<int> itemsToRemove = new List<int>();

        foreach (KeyValuePair<int, Item> itemEntry in storage.itemsDictionary)
        {
            if (itemEntry.Value.IsStackable() && !storage.itemsCount.ContainsKey(itemEntry.Value.id))
            {
                if (!tempDiconary.ContainsKey(itemEntry.Value))
                {
                    // The amount is the number of slots holding this id, counted only the first
                    // time the item is met.
                    int items = storage.itemsDictionary.Count(kv => kv.Value.id == itemEntry.Value.id);

                    tempDiconary.Add(itemEntry.Value, items);
                }

                itemsToRemove.Add(itemEntry.Key);
            }
        }

        // Removal waits until the scan is over, so the collection being enumerated is not changed
        // inside the loop.
        foreach(int itemId in itemsToRemove)
        {
            storage.itemsDictionary.Remove(itemId);
        }

        foreach (KeyValuePair<Item, int> itemEntry in tempDiconary)
        {
            // Re-adding goes through AddItem, so the usual space checks and the slot refresh
            // apply.
            AddItem(itemEntry.Key, itemEntry.Value);
        }
    }

    public bool IsPanelOpen()
    {
        return isStorageChestOpen;
    }

    /// <summary>
    /// Refreshes the player inventory, page buttons and chest slots before showing the panel, then
    /// parents the inventory background under the storage panel container with zero offsets.
    /// </summary>
    public void OpenStorageChestPanel()
    {
        isStorageChestOpen = true;
        GameManager.instance.audioManager.UiCommonClick();

        GameManager.instance.inventoryManager.UpdateInventory();
        GuiManager.instance.UpdateStoragePageButtons();

        UpdateSlots();

        GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.storagePanelInventoryContainer);
        GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        storageChestPanelGo.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        storageChestPanelGo.gameObject.SetActive(true);
    }

    /// <summary>
    /// Undoes OpenStorageChestPanel: item info is hidden, the inventory background goes back under
    /// the inventory panel container with zero offsets, and the draggable item is cleared before
    /// the panel hides.
    /// </summary>
    public void CloseStorageChestPanel()
    {
        GuiManager.instance.HideItemInfo();
        GameManager.instance.audioManager.UiCommonClick();

        isStorageChestOpen = false;

        GuiManager.instance.inventoryBgTransform.SetParent(GuiManager.instance.inventoryPanelInventoryContainer);
        GuiManager.instance.inventoryBgTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);

        GameManager.instance.inventoryManager.ClearDraggableItem();

        storageChestPanelGo.SetActive(false);
    }

    /// <summary>
    /// Capacity is the inventory's own slot count plus 3 once the additional space quest flag is
    /// set; for example, 25 base slots become 28.
    /// </summary>
    public int GetNumberOfSlots()
    {
        int slotsCount = storage.GetNumberOfSlots();
        if (GameManager.instance.isStorageChestAdditionalSpaceQuest1Completed)
        {
            slotsCount += 3;
        }

        return slotsCount;
    }

    /// <summary>
    /// Rebuilds the slot elements from scratch, one prefab instance per slot, each given its slot
    /// index in creation order. Call it when the slot count changes, because UpdateSlots only
    /// refreshes the elements already present.
    /// </summary>
    public void BuildSlots()
    {
        foreach(Transform child in chestInventoryContainerTransform)
        {
            Destroy(child.gameObject);
        }

        int numberOfSlots = GetNumberOfSlots();
        for (int i = 0; i < numberOfSlots; i++)
        {
            var obj = Instantiate(storageChestElementPrefab, Vector3.zero, Quaternion.identity);
            obj.transform.SetParent(chestInventoryContainerTransform);

            obj.GetComponent<StorageChestElement>().Init(i);
        }

        UpdateSpaceText();
    }

    /// <summary>
    /// Re-inits each existing element with its position among the container's children, so child
    /// order must match slot order. Every storage change below ends here.
    /// </summary>
    public void UpdateSlots()
    {
        int j = 0;
        foreach (Transform child in chestInventoryContainerTransform)
        { 
            child.GetComponent<StorageChestElement>().Init(j);
            j++;
        }

        UpdateSpaceText();
    }

    public Item GetItemAtSlot(int slotId)
    {
        // Reads with the indexer, so slotId must hold an item; empty slots are tested elsewhere
        // through storage.GetItemAtSlotId.
        return storage.itemsDictionary[slotId];
    }

    public void RemoveItemAtSlot(int slotId)
    {
        Item itemToRemove = GetItemAtSlot(slotId);

        // Removes the whole stack: the id's count goes along with the slot, so nothing of a
        // stackable item is left behind.
        storage.itemsCount.Remove(itemToRemove.id);
        storage.itemsDictionary.Remove(slotId);

        UpdateSlots();
    }

    /// <summary>
    /// Swaps two slots, or moves the item when slotTo is empty; slotFrom must be occupied. Example:
    /// slot 2 holds a stackable item with count 10 and slot 7 is empty. Both the entry and the
    /// count are removed, then slot 7 gets the item back with count 10, and slot 2 stays empty.
    /// </summary>
    public void SwitchItemsAtSlots(int slotFrom, int slotTo)
    {
        Item itemFrom = storage.itemsDictionary[slotFrom];
        Item itemTo = null;
        if (storage.itemsDictionary.ContainsKey(slotTo))
        {
            itemTo = storage.itemsDictionary[slotTo];
        }

        // Counts are keyed by item id, and only stackable items have one; an item without a count
        // entry counts as one.
        int countFrom = 1;
        if (storage.itemsCount.ContainsKey(itemFrom.id))
        {
            countFrom = storage.itemsCount[itemFrom.id];
        }
        int countTo = 1;
        if (itemTo != null && storage.itemsCount.ContainsKey(itemTo.id))
        {
            countTo = storage.itemsCount[itemTo.id];
        }

        // Both entries are cleared before anything is written back, so the later writes never meet
        // old keys, even when both slots hold the same item.
        storage.itemsDictionary.Remove(slotFrom);
        storage.itemsCount.Remove(itemFrom.id);
        storage.itemsDictionary.Remove(slotTo);
        if (itemTo != null)
        {
            storage.itemsCount.Remove(itemTo.id);
        }

        storage.itemsDictionary[slotTo] = itemFrom;
        if (itemFrom.IsStackable())
        {
            storage.itemsCount[itemFrom.id] = countFrom;
        }
        if (itemTo != null)
        {
            storage.itemsDictionary[slotFrom] = itemTo;
            if (itemTo.IsStackable())
            {
                storage.itemsCount[itemTo.id] = countTo;
            }
        }

        UpdateSlots();
    }

    /// <summary>
    /// A stackable item already stored goes to its existing stack's slot; anything else takes the
    /// lowest empty slot, or -1 when none is free.
    /// </summary>
    public int GetFirstAvailableSlotForItem(Item itemToAdd)
    {
        if (itemToAdd.IsStackable() && storage.IsItemInInventory(itemToAdd.id))
        {
            return storage.GetItemSlotId(itemToAdd.id);
        }

        return GetFirstEmptySlot();
    }

    public int GetFirstEmptySlot()
    {
        int numberOfSlots = GetNumberOfSlots();
        for (int i = 0; i < numberOfSlots; i++)
        {
            if (storage.GetItemAtSlotId(i) == null)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// A slotId of -1 means choose a slot. Returns true once the item is stored, and false when
    /// there is no room or the chosen slot holds a different item or a non-stackable one.
    /// </summary>
    public bool AddItem(Item item, int amount, int slotId = -1)
    {
        if (slotId == -1)
        {
            slotId = GetFirstAvailableSlotForItem(item);
            if (slotId == -1)
            {
                GameManager.instance.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in the storage chest.", true, 0, true, false, null, null) );
                GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in the storage chest.", true, 0, true, false, null, null));
                return false;
            }
        }

        Item itemAtSlot = storage.GetItemAtSlotId(slotId);
        if (itemAtSlot != null)
        {
            // An occupied slot only accepts more of the same stackable item, and that refusal
            // shows no message.
            if (!itemAtSlot.IsStackable() || itemAtSlot.id != item.id)
            {
                return false;
            }
        }

        // Capacity is counted in occupied slots, so a new entry needs Count below
        // GetNumberOfSlots. Example: with 28 slots and 28 entries a new sword is refused, but more
        // of a stackable item already stored passes the next check and only raises its count.
        if (!item.IsStackable() && storage.itemsDictionary.Count >= GetNumberOfSlots())
        {
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in the storage chest.", true, 0, true, false, null, null));
            return false;
        }

        if (item.IsStackable() && !storage.IsItemInInventory(item.id) && storage.itemsDictionary.Count >= GetNumberOfSlots())
        {
            GameManager.instance.ShowOverlayInfoWithBg(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Not enough space in the storage chest.", true, 0, true, false, null, null));
            return false;
        }

        if (item.IsStackable())
        {
            // An existing stack grows by amount in itemsCount, and the slot map is untouched even
            // if slotId names another slot.
            if (storage.IsItemInInventory(item.id))
            {
                storage.itemsCount[item.id] += amount;
            }
            else
            {
                storage.itemsDictionary.Add(slotId, item);
                storage.itemsCount.Add(item.id, amount);
            }
        }
        else
        {
            storage.itemsDictionary.Add(slotId, item);
        }

        UpdateSlots();

        return true;
    }

    public void UpdateSpaceText()
    {
        // Shows used over total, for example 12/28.
        spaceAmountText.text = storage.GetUsedSpace() + "/" + GetNumberOfSlots();
    }

    /// <summary>
    /// Orders by level, highest first, then by rarity, highest first, and renumbers slots 0, 1, 2
    /// and onward so gaps close. Counts are keyed by item id, so they survive the renumbering.
    /// </summary>
    public void SortByLevel()
    {
        var z = storage.itemsDictionary.OrderByDescending(x => x.Value.level).ThenByDescending(x => x.Value.rarity).ToDictionary(x => x.Key, x => x.Value);

        storage.itemsDictionary.Clear();

        var itemsCount = 0;
        foreach (var item in z)
        {
            storage.itemsDictionary.Add(itemsCount, item.Value);
            itemsCount++;
        }

        UpdateSlots();
    }

    public void SortByRarity()
    {
        // Each OrderBy re-sorts the whole sequence and LINQ ordering is stable, so the last call
        // is the main key and the earlier ones break ties. The result puts types not listed first,
        // then WEAPON, SHIELD and so on in list order down to EQUIPMENT_SOCKET_GEM last. Within a
        // type, higher rarity comes first, and within equal rarity the order is by name.
        var z = storage.itemsDictionary.OrderBy(x => x.Value.name).OrderByDescending(x => x.Value.rarity)

            .OrderBy(x => x.Value.itemType == Item.ItemType.WEAPON)
            .OrderBy(x => x.Value.itemType == Item.ItemType.SHIELD)
            .OrderBy(x => x.Value.itemType == Item.ItemType.ARMOR)
            .OrderBy(x => x.Value.itemType == Item.ItemType.HAT)
            .OrderBy(x => x.Value.itemType == Item.ItemType.BOOTS)
            .OrderBy(x => x.Value.itemType == Item.ItemType.BRACERS)
            .OrderBy(x => x.Value.itemType == Item.ItemType.BELT)
            .OrderBy(x => x.Value.itemType == Item.ItemType.GLOVES)
            .OrderBy(x => x.Value.itemType == Item.ItemType.CLOAK)
            .OrderBy(x => x.Value.itemType == Item.ItemType.RING)
            .OrderBy(x => x.Value.itemType == Item.ItemType.NECKLACE)
            .OrderBy(x => x.Value.itemType == Item.ItemType.CONSUMABLE)
            .OrderBy(x => x.Value.itemType == Item.ItemType.KEY)
            .OrderBy(x => x.Value.itemType == Item.ItemType.MAP)
            .OrderBy(x => x.Value.itemType == Item.ItemType.PROPS)
            .OrderBy(x => x.Value.itemType == Item.ItemType.FORGE_INGREDIENT)
            .OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_FORGE)
            .OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_UPGRADE)
            .OrderBy(x => x.Value.itemType == Item.ItemType.RUNE_FOR_CHANCE)
            .OrderBy(x => x.Value.itemType == Item.ItemType.EQUIPMENT_SOCKET_GEM)

            .ToDictionary(x => x.Key, x => x.Value);

        // Slots are renumbered from 0 in sorted order, closing any gaps, as in SortByLevel.
        storage.itemsDictionary.Clear();

        var itemsCount = 0;
        foreach (var item in z)
        {
            storage.itemsDictionary.Add(itemsCount, item.Value);
            itemsCount++;
        }

        UpdateSlots();
    }
}
