/*
 * Keeps the player's inventory and drives the inventory grid UI from it. Items live in two maps:
 * slot id to item, and item id to stack count, with a count entry only for stackable items. Most
 * additions go through AddItem, which picks a slot (the existing stack for a held stackable id,
 * else the lowest empty slot), checks capacity, updates both maps, posts messages, flags the slot
 * as new and redraws. AddItems checks space for a whole batch before calling it. Removal,
 * swapping, sorting and migration edit the same two maps, and UpdateInventory re-initialises the
 * slot UI children by their index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class InventoryManager
{
    /// <summary>
    /// The live inventory: itemsDictionary maps slot id to item, and itemsCount maps item id to
    /// stack size for stackable items; SetInventoryAfterLoadGame overwrites its fields in place.
    /// </summary>
    public Inventory inventory;
    protected GameManager gameManager;

    /// <summary>
    /// Parent of the slot UI objects; UpdateInventory and ClearNewItemAtSlot reach the slots only
    /// through its children, so child order is what matches slot ids.
    /// </summary>
    private GameObject inventorySlots;
    public GameObject inventoryDragElementObject;
    /// <summary>
    /// Component of the drag element; its item and isDraggedToWorld fields hold the current drag,
    /// and ClearDraggableItem resets both.
    /// </summary>
    public InventoryDragElement inventoryDragElement;

    /// <summary>
    /// Slot ids that AddItem marked as holding a newly received item; the same id can be added more
    /// than once, and ClearNewItemAtSlot removes one occurrence.
    /// </summary>
    public List<int> newItemSlotIds = new List<int>();

    /// <summary>
    /// GameObject.Find returns only active objects, so GameManager, InventorySlots and
    /// InventoryDragElement must exist and be active when this runs; a missing GameManager or drag
    /// element makes the following GetComponent call fail on null.
    /// </summary>
    public InventoryManager()
    {
        inventory = new Inventory();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();

        inventorySlots = GameObject.Find("InventorySlots");

        inventoryDragElementObject = GameObject.Find("InventoryDragElement");

        inventoryDragElement = inventoryDragElementObject.GetComponent<InventoryDragElement>();
    }

    /// <summary>
    /// Ends a drag: clears the world-drop flag and the dragged item, refreshes the character sheet
    /// and NPC inventory views, re-enables raycast blocking on the drag element, hides it and
    /// redraws the currency text.
    /// </summary>
    public void ClearDraggableItem()
    {
        inventoryDragElement.isDraggedToWorld = false;
        gameManager.characterSheetManager.HighlightNone();
        gameManager.characterSheetManager.UpdateSheet();
        gameManager.npcInventoryManager.UpdateInventory();
        inventoryDragElementObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
        inventoryDragElementObject.SetActive(false);
        inventoryDragElement.item = null;
        GuiManager.instance.UpdateInventoryCurrencyText();
    }

    /// <summary>
    /// Both the flag and a non-null item are required, so a drag whose item was cleared reports
    /// false even if the flag is still set.
    /// </summary>
    public bool IsDraggedToWorldInProgress()
    {
        if (inventoryDragElement.isDraggedToWorld && inventoryDragElement.item != null)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Only items whose image contains item_atlas_new are changed. Non-generated items copy the
    /// image of the master item with the same id, while generated ones get a random image from the
    /// list for their type; types with no list here, such as CONSUMABLE, keep their image.
    /// </summary>
    public void UpdateItemImagesToAtlas(List<Item> _itemsToUpgrade)
    {
        // The seven image lists are fetched once, before the loop, and reused for every item.
        List<string> weaponImages = GameManager.instance.itemManager.GetWeaponImages();
        List<string> hatImages = GameManager.instance.itemManager.GetHatImages();
        List<string> chestImages = GameManager.instance.itemManager.GetChestImages();
        List<string> bootsImages = GameManager.instance.itemManager.GetBootsImages();
        List<string> ringImages = GameManager.instance.itemManager.GetRingImages();
        List<string> necklaceImages = GameManager.instance.itemManager.GetNecklaceImages();
        List<string> shieldImages = GameManager.instance.itemManager.GetShieldImages();
        foreach (var item in _itemsToUpgrade)
        {
            if (item.image.Contains("item_atlas_new"))
            {
                if (!item.isGenerated)
                {
                    Item itemFromMaster = GameManager.instance.itemManager.GetItemById(item.id);
                    item.image = itemFromMaster.image;
                    continue;
                }

                if (item.itemType == Item.ItemType.WEAPON)
                {
                    // Integer Random.Range excludes its upper bound, so Count lets every image in
                    // the list be picked.
                    item.image = weaponImages[UnityEngine.Random.Range(0, weaponImages.Count)];
                } else if (item.itemType == Item.ItemType.HAT)
                {
                    item.image = hatImages[UnityEngine.Random.Range(0, hatImages.Count)];
                } else if (item.itemType == Item.ItemType.ARMOR)
                {
                    item.image = chestImages[UnityEngine.Random.Range(0, chestImages.Count)];
                } else if (item.itemType == Item.ItemType.BOOTS)
                {
                    item.image = bootsImages[UnityEngine.Random.Range(0, bootsImages.Count)];
                } else if (item.itemType == Item.ItemType.RING)
                {
                    item.image = ringImages[UnityEngine.Random.Range(0, ringImages.Count)];
                } else if (item.itemType == Item.ItemType.NECKLACE)
                {
                    item.image = necklaceImages[UnityEngine.Random.Range(0, necklaceImages.Count)];
                } else if (item.itemType == Item.ItemType.SHIELD)
                {
                    item.image = shieldImages[UnityEngine.Random.Range(0, shieldImages.Count)];
                }
            }
        }
    }
    

    /// <summary>
    /// Copies the loaded items and gold onto the existing inventory object instead of replacing it,
    /// so whoever holds it through GetInventory keeps the same object; a save with null itemsCount
    /// leaves the current counts in place.
    /// </summary>
    public void SetInventoryAfterLoadGame(Inventory _inventoryToSet)
    {
        inventory.itemsDictionary = _inventoryToSet.itemsDictionary;
        inventory.goldAmount = _inventoryToSet.goldAmount;
        if (_inventoryToSet.itemsCount != null)
        {
            inventory.itemsCount = _inventoryToSet.itemsCount;
        }
    }

    /// <summary>
    /// Turns stackable items that sit one per slot without a count entry into single stacks.
    /// Example: three slots holding item id 7 with no itemsCount[7] are emptied, then AddItem puts
    /// one entry with count 3 in the lowest empty slot.
    /// </summary>
    public void MigrateOldNotStackableItems()
    {
        Dictionary<Item, int> itemToAdd = new Dictionary<Item, int>();
        // Slots are collected here and removed after the loop, because removing from
        // itemsDictionary while enumerating it would invalidate the enumeration.
        List<int> slotsToRemove = new List<int>();
        foreach (var keyValuePair in inventory.itemsDictionary)
        {
            if (keyValuePair.Value.IsStackable() && !inventory.itemsCount.ContainsKey(keyValuePair.Value.id))
            {
                if (!itemToAdd.ContainsKey(keyValuePair.Value))
                {
                    // The stack size is the number of slots holding this id; the ContainsKey check
                    // keeps the same item key from being added twice.
                    int count = inventory.itemsDictionary.Count(kv => kv.Value.id == keyValuePair.Value.id);
                    itemToAdd.Add(keyValuePair.Value, count);
                }
                slotsToRemove.Add(keyValuePair.Key);
            }
        }

        foreach (var _slotToRemove in slotsToRemove)
        {
            inventory.itemsDictionary.Remove(_slotToRemove);
        }

        // Re-adding only after all removals lets the stacks use the freed slots; chatMessage false
        // keeps the migration out of chat and the loot overlay.
        foreach (var keyValuePair in itemToAdd)
        {
            AddItem(keyValuePair.Key, false, keyValuePair.Value);
        }
    }

    public Inventory GetInventory()
    {
        return inventory;
    }

    /// <summary>
    /// Always returns true; the same translated text with the amount goes to chat and to floating
    /// text, which gets messageTimer.
    /// </summary>
    public bool AddGold(int amount, float messageTimer = 2.0f)
    {
        inventory.goldAmount += amount;
        GuiManager.instance.UpdateInventoryCurrencyText();
        gameManager.AddChatLine(String.Format(LocalizationManager.GetTranslation("Dynamic/You got x gold."), amount));
        FloatingTextManager.instance.ShowText(String.Format(LocalizationManager.GetTranslation("Dynamic/You got x gold."), amount), messageTimer);
        return true;
    }

    public void RemoveGold(int amount)
    {
        inventory.goldAmount -= amount;
        GuiManager.instance.UpdateInventoryCurrencyText();
    }

    /// <summary>
    /// Each stack takes a single dictionary entry however many it holds, so 20 slots with 5 entries
    /// give 15 empty.
    /// </summary>
    public int GetEmptySpaceCount()
    {
        return GetNumberOfSlots() - inventory.itemsDictionary.Count;
    }

    public bool AddItemsById(List<int> itemIds, int goldAmount)
    {
        return AddItems(gameManager.itemManager.GetItemsByIds(itemIds), goldAmount);
    }

    public bool AddItemById(int itemId)
    {
        return AddItem(gameManager.itemManager.GetItemById(itemId));
    }

    /// <summary>
    /// Space for the whole batch is checked before anything is added, so a shortfall adds no item
    /// and no gold and returns false.
    /// </summary>
    public bool AddItems(List<Item> itemsToAdd, int goldAmount)
    {
        // Example: two swords, two potions of an id not yet held and one arrow id already held
        // need 2 + 1 + 0 = 3 slots.
        int requiredNumberOfSlots = 0;
        List<int> alreadyAddedStackableIds = new List<int>();
        foreach (var item in itemsToAdd)
        {
            if (!item.IsStackable())
            {
                requiredNumberOfSlots += 1;
                continue;
            }

            if (!inventory.IsItemInInventory(item.id) && !alreadyAddedStackableIds.Contains(item.id))
            {
                alreadyAddedStackableIds.Add(item.id);
                requiredNumberOfSlots += 1;
            }
        }

        // The singular message is used when at most one slot is needed; otherwise the message
        // includes the required count.
        if (GetEmptySpaceCount() < requiredNumberOfSlots)
        {
            if (requiredNumberOfSlots <= 1)
            {
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
                gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            }
            else
            {
                gameManager.AddChatLine(String.Format(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory for x items."), requiredNumberOfSlots));
                gameManager.ShowOverlayInfoWithBg(String.Format(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory for x items."), requiredNumberOfSlots));
            }
            return false;
        }

        // Each AddItem call posts its own chat and loot message; gold comes after the items and
        // only when positive.
        foreach (var item in itemsToAdd)
        {
            AddItem(item);
        }

        if (goldAmount > 0)
        {
            AddGold(goldAmount);
        }
        UpdateInventory();
        return true;
    }

    public int GetNumberOfSlots()
    {
        return inventory.GetNumberOfSlots();
    }

    /**
     * Powrut sloth item w przypadku gdy item jest juz w inwentarzu i jest stackowalny.
     * W przypadku gdy item nie jest stackowalny lub nie mamy tego itemu w inwentarzu
     * Wtedy zostanie zwrucony pierwszy pusty slot
     */
    public int GetFirstAvailableSlotForItem(Item itemToAdd)
    {
        if (itemToAdd.IsStackable() && inventory.IsItemInInventory(itemToAdd.id))
        {
            return inventory.GetItemSlotId(itemToAdd.id);
        }

        return GetFirstEmptySlot();
    }

    /**
     * Powrut pierwszy pusty slot itemu
     * -1 w przypadku kiedy nie znajdzie
     */
    public int GetFirstEmptySlot()
    {
        // Scans upward from 0, so the lowest free slot id is returned.
        for (int x = 0; x < GetNumberOfSlots(); x++)
        {
            var item = inventory.GetItemAtSlotId(x);
            if (item == null)
            {
                return x;
            }
        }

        return -1;
    }

    /**
     * slotId == -1 zapewnia auto wyszukanie pirerwszego slota
     */
    public bool AddItem(Item item, bool chatMessage = true, int amountToAdd = 1, int slotId = -1, bool needNewItemLabel = true)
    {
        if (slotId == -1)
        {
            slotId = GetFirstAvailableSlotForItem(item);
            if (slotId == -1)
            {
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
                gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
                return false;
            }
        }

        var itemAtDesireSlot = inventory.GetItemAtSlotId(slotId);
        if (itemAtDesireSlot != null)
        {
            // trying to add different item at used slot
            if (!itemAtDesireSlot.IsStackable() || itemAtDesireSlot.id != item.id)
            {
                return false;
            }
        }

        // A full inventory refuses a non-stackable item or a stackable id not yet held; a
        // stackable id already held can still be added when every slot is used.
        if (!item.IsStackable() && inventory.itemsDictionary.Count >= GetNumberOfSlots())
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            return false;
        }

        if (item.IsStackable() && !inventory.IsItemInInventory(item.id) && inventory.itemsDictionary.Count >= GetNumberOfSlots())
        {
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            gameManager.ShowOverlayInfoWithBg(LocalizationManager.GetTranslation("Dynamic/Not enough space in inventory."));
            return false;
        }

        if (item.IsStackable())
        {
            if (inventory.IsItemInInventory(item.id))
            {
                // dodawanie do stosu itemow
                inventory.itemsCount[item.id] += amountToAdd;
            } else
            {
                inventory.itemsDictionary.Add(slotId, item);
                inventory.itemsCount.Add(item.id, amountToAdd);
            }
        } else
        {
            inventory.itemsDictionary.Add(slotId, item);
        }

        if (chatMessage)
        {
            gameManager.AddChatLine(String.Format(LocalizationManager.GetTranslation("Dynamic/x added to inventory."), item.GetColoredName()));
            LootOverlayManager.instance.ShowLoot(item);
        }

        // Side-quest progress and the new-item mark apply even when chatMessage is false.
        GameManager.instance.sideQuestManager.ItemPickedUp(item);
        if (needNewItemLabel)
        {
            newItemSlotIds.Add(slotId);
        }
        UpdateInventory();
        return true;
    }

    /**
     * -1 - usuwa wszystkie sztuki itemu w slocie
     */
    public void RemoveItemAtSlot(int slotId, int amountToRemove = -1)
    {
        var item = GetItemAtSlot(slotId);
        if (item.IsStackable())
        {
            if (amountToRemove == -1)
            {
                inventory.itemsCount.Remove(item.id);
                inventory.itemsDictionary.Remove(slotId);
            } else
            {
                inventory.itemsCount[item.id] -= 1;
                if (inventory.itemsCount[item.id] <= 0)
                {
                    inventory.itemsCount.Remove(item.id);
                    inventory.itemsDictionary.Remove(slotId);
                }
            }
        } else
        {
            inventory.itemsDictionary.Remove(slotId);
        }
    }

    /// <summary>
    /// Stackability comes from the master item, and an id not held returns early. Example: a stack
    /// of 5 minus 2 leaves 3; a stack of 2 minus 5 removes the count and then the slot. The grid is
    /// not redrawn here.
    /// </summary>
    public void RemoveItemById(int _itemId, int amountToRemove = 1)
    {
        var item = GameManager.instance.itemManager.GetItemById(_itemId);
        var slotId = inventory.GetItemSlotId(item.id);
        if (slotId == -1)
        {
            return;
        }
        if (item.IsStackable())
        {
            var itemCount = inventory.GetItemCount(_itemId);
            if (itemCount > amountToRemove)
            {
                inventory.itemsCount[_itemId] = itemCount - amountToRemove;
            } else
            {
                inventory.itemsCount.Remove(_itemId);
                RemoveItemAtSlot(slotId);
            }
            
        } else
        {
            if (slotId != -1)
            {
                RemoveItemAtSlot(slotId);
            }
        }
    }

    /// <summary>
    /// Reads straight from itemsDictionary with no empty-slot handling, so slotId must be occupied.
    /// </summary>
    public Item GetItemAtSlot(int slotId)
    {
        return inventory.itemsDictionary[slotId];
    }

    /// <summary>
    /// Swaps two slots, or moves the item when slotTo is empty. Counts are read before any entry is
    /// removed, and slotFrom is removed so that after a move it ends up empty; counts are restored
    /// only for stackable items. Example: moving a stack of 12 from slot 2 to empty slot 9 leaves
    /// slot 2 empty and the count still 12.
    /// </summary>
    public void SwitchItemsAtSlots(int slotFrom, int slotTo)
    {
        var itemA = inventory.itemsDictionary[slotFrom];
        Item itemB = null;
        if (inventory.itemsDictionary.ContainsKey(slotTo))
        {
            itemB = inventory.itemsDictionary[slotTo];
        }

        // itemsCount is keyed by item id, as when adding items, and only stackable items have an
        // entry.
        var itemACount = 1;
        if (inventory.itemsCount.ContainsKey(itemA.id))
        {
            itemACount = inventory.itemsCount[itemA.id];
        }
        var itemBCount = 1;
        if (itemB != null && inventory.itemsCount.ContainsKey(itemB.id))
        {
            itemBCount = inventory.itemsCount[itemB.id];
        }

        inventory.itemsDictionary.Remove(slotFrom);
        inventory.itemsCount.Remove(itemA.id);
        inventory.itemsDictionary.Remove(slotTo);
        if (itemB != null)
        {
            inventory.itemsCount.Remove(itemB.id);
        }

        inventory.itemsDictionary[slotTo] = itemA;
        if (itemA.IsStackable())
        {
            inventory.itemsCount[itemA.id] = itemACount;
        }
        if (itemB != null)
        {
            inventory.itemsDictionary[slotFrom] = itemB;
            if (itemB.IsStackable())
            {
                inventory.itemsCount[itemB.id] = itemBCount;
            }
        }

        UpdateInventory();
    }

    private int GetNextEmptySlotId()
    {
        return inventory.GetUsedSpace() + 1;
    }

    /// <summary>
    /// Destroys every child under InventorySlots and creates one InventoryElement prefab per slot,
    /// each initialised with its index. UpdateInventory only re-initialises existing children, so
    /// the number of slot objects is whatever this method last built.
    /// </summary>
    public void BuildInventorySlots()
    {
        foreach (Transform slot in inventorySlots.transform)
        {
            GameObject.Destroy(slot.gameObject);
        }

        // Resources.Load needs a prefab named InventoryElement under a Resources folder; the
        // as-cast gives null if the loaded asset is not a GameObject.
        var slotPrefab = Resources.Load("InventoryElement");
        for (int x = 0; x < GetNumberOfSlots(); x++)
        {
            var slotGO = GameObject.Instantiate(slotPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            slotGO.transform.SetParent(inventorySlots.transform);
            slotGO.GetComponent<InventoryElementGridUi>().Init(x);
        }
        GuiManager.instance.UpdateInventoryCurrencyText();
    }

    /**
     * Odswierza widok slotow itemow
     */
    public void UpdateInventory()
    {
        // Child i is initialised as slot i, so the order of children under InventorySlots ties the
        // grid to slot ids.
        int slotId = 0;
        foreach (Transform slot in inventorySlots.transform)
        {
            slot.GetComponent<InventoryElementGridUi>().Init(slotId);
            slotId += 1;
        }
        GuiManager.instance.UpdateInventoryCurrencyText();
    }

    /// <summary>
    /// Takes 5 percent, rounded down by the int cast. Example: 1234 gold loses 61 (from 61.7) and
    /// keeps 1173; with less than 20 gold nothing is lost.
    /// </summary>
    public void RemoveGoldAfterDeath()
    {
        inventory.goldAmount = inventory.goldAmount - (int)((inventory.goldAmount * 0.05f));
    }

    /// <summary>
    /// Returns a new list of the items whose type is WEAPON, empty when none are held.
    /// </summary>
    public List<Item> GetAllWeaponsAsList()
    {
        return inventory.itemsDictionary.Where(
            pair => pair.Value.itemType == Item.ItemType.WEAPON
        ).Select(pair => pair.Value).ToList();
    }

    /// <summary>
    /// Buys the whole NPC stack of this item id at sell value times count. Example: sell value 15
    /// and 4 held by the NPC require 60 gold. The item is added first, without chat message or new
    /// label, and only if AddItem succeeds is the NPC slot removed, the NPC inventory reordered and
    /// the gold charged; with too little gold the NPC view is refreshed and a message shown.
    /// </summary>
    public void BuyFromNpc(Item item, int fromSlotId, int toSlotId = -1)
    {
        int countOfItemsToSell = GameManager.instance.npcInventoryManager.inventory.GetItemCount(item.id);
        int amountOfGoldRequired = item.GetSellValue() * countOfItemsToSell;
        if (GameManager.instance.inventoryManager.GetInventory().goldAmount >= amountOfGoldRequired)
        {
            var itemToAdd = item;
            var chatMessage = false;
            var needNewItemLabel = false;
            if (GameManager.instance.inventoryManager.AddItem(itemToAdd, chatMessage, countOfItemsToSell, toSlotId, needNewItemLabel))
            {
                GameManager.instance.npcInventoryManager.RemoveItemAtSlot(fromSlotId);
                GameManager.instance.npcInventoryManager.Reorder();
                GameManager.instance.inventoryManager.RemoveGold(item.GetSellValue() * countOfItemsToSell);
                GameManager.instance.audioManager.UiItemPositionChange();
                GameManager.instance.ShowNpcPanelMessage(String.Format(LocalizationManager.GetTranslation("Dynamic/Item bought for x gold"), item.GetSellValue() * countOfItemsToSell));
            }
        } else
        {
            GameManager.instance.npcInventoryManager.UpdateInventory();
            GameManager.instance.ShowNpcPanelMessage(LocalizationManager.GetTranslation("Dynamic/Not enough gold"));
        }
    }

    /// <summary>
    /// Builds the reward for a lucky chest item id; an id not handled here returns null. For
    /// generated rewards the sell value is capped at 10 below the chest item's own sell value, so
    /// with a chest selling for 100 an item worth 100 or 150 ends up at 90.
    /// </summary>
    public Item GenerateItemForLuckyChest(int _chestId)
    {
        Item itemFromChest = null;
        if (_chestId == 50004)
        {
            // Level is drawn from level - 5 to level inclusive (integer Random.Range excludes the
            // upper bound, hence the + 1) and then clamped to 1. Example: at level 3 the draw is
            // from -2 to 3, and any draw of 1 or lower becomes 1.
            var minLevel = GameManager.instance.leftPlayerManager.stat.level - 5;
            var maxLevel = GameManager.instance.leftPlayerManager.stat.level;
            var level = UnityEngine.Random.Range(minLevel, maxLevel + 1);
            if (level < 1)
            {
                level = 1;
            }
            itemFromChest = GameManager.instance.itemManager.GenerateItemForLevel(level);
            if (itemFromChest.sellValue >= GameManager.instance.itemManager.GetItemById(50004).sellValue)
            {
                itemFromChest.sellValue = GameManager.instance.itemManager.GetItemById(50004).sellValue - 10;
            }
        }

        if (_chestId == 50005)
        {
            var minLevel = GameManager.instance.leftPlayerManager.stat.level - 4;
            var maxLevel = GameManager.instance.leftPlayerManager.stat.level;
            var level = UnityEngine.Random.Range(minLevel, maxLevel + 1);
            if (level < 1)
            {
                level = 1;
            }
            // Range(0, 201) gives 0 to 200: 200 is LEGENDARY (1 in 201), 197 to 199 EPIC (3 in
            // 201), 191 to 196 RARE (6 in 201), 0 to 190 UNCOMMON (191 in 201). Chest 50007 uses
            // the same table.
            var randomNumber = UnityEngine.Random.Range(0, 201);
            Item.Rarity rarity;
            if (randomNumber > 199)
            {
                rarity = Item.Rarity.LEGENDARY;
            } else if (randomNumber > 196)
            {
                rarity = Item.Rarity.EPIC;
            } else if (randomNumber > 190)
            {
                rarity = Item.Rarity.RARE;
            } else
            {
                rarity = Item.Rarity.UNCOMMON;
            }
            itemFromChest = GameManager.instance.itemManager.GenerateItemForLevel(level, rarity);
            if (itemFromChest.sellValue >= GameManager.instance.itemManager.GetItemById(50005).sellValue)
            {
                itemFromChest.sellValue = GameManager.instance.itemManager.GetItemById(50005).sellValue - 10;
            }
        }

        if (_chestId == 50006)
        {
            // Uses the player's current level with no spread and no rarity argument.
            itemFromChest = GameManager.instance.itemManager.GenerateItemForLevel(GameManager.instance.leftPlayerManager.stat.level);
            if (itemFromChest.sellValue >= GameManager.instance.itemManager.GetItemById(50006).sellValue)
            {
                itemFromChest.sellValue = GameManager.instance.itemManager.GetItemById(50006).sellValue - 10;
            }
        }

        if (_chestId == 50007)
        {
            var randomNumber = UnityEngine.Random.Range(0, 201);
            Item.Rarity rarity;
            if (randomNumber > 199)
            {
                rarity = Item.Rarity.LEGENDARY;
            } else if (randomNumber > 196)
            {
                rarity = Item.Rarity.EPIC;
            } else if (randomNumber > 190)
            {
                rarity = Item.Rarity.RARE;
            } else
            {
                rarity = Item.Rarity.UNCOMMON;
            }
            itemFromChest = GameManager.instance.itemManager.GenerateItemForLevel(GameManager.instance.leftPlayerManager.stat.level, rarity);
            if (itemFromChest.sellValue >= GameManager.instance.itemManager.GetItemById(50007).sellValue)
            {
                itemFromChest.sellValue = GameManager.instance.itemManager.GetItemById(50007).sellValue - 10;
            }
        }

        if (_chestId == 50008)
        {
            // Picks one fixed item id with chance proportional to its weight out of a total of
            // 127; NextWithReplacement leaves every entry in place, so 30001 and 30002 each come
            // up 30 times in 127 on average. The id is looked up with GetItemById rather than
            // generated.
            Weighted_Randomizer.IWeightedRandomizer<int> randomizer = new Weighted_Randomizer.DynamicWeightedRandomizer<int>();
            randomizer.Add(30001, 30);
            randomizer.Add(30002, 30);
            randomizer.Add(30010, 1);
            randomizer.Add(30015, 3);
            randomizer.Add(30016, 2);
            randomizer.Add(30024, 2);
            randomizer.Add(30008, 4);
            randomizer.Add(30003, 2);
            randomizer.Add(30021, 3);
            randomizer.Add(30017, 3);
            randomizer.Add(30026, 2);
            randomizer.Add(30012, 1);
            randomizer.Add(30030, 2);
            randomizer.Add(30007, 2);
            randomizer.Add(30009, 4);
            randomizer.Add(30005, 2);
            randomizer.Add(30022, 3);
            randomizer.Add(30018, 3);
            randomizer.Add(30027, 2);
            randomizer.Add(30013, 1);
            randomizer.Add(30006, 2);
            randomizer.Add(30023, 2);
            randomizer.Add(30019, 3);
            randomizer.Add(30028, 2);
            randomizer.Add(30014, 1);

            randomizer.Add(60000, 2);
            randomizer.Add(60001, 2);
            randomizer.Add(60002, 1);
            randomizer.Add(60005, 2);
            randomizer.Add(60006, 2);
            randomizer.Add(60007, 1);
            randomizer.Add(60010, 2);
            randomizer.Add(60011, 2);
            randomizer.Add(60012, 1);

            itemFromChest = GameManager.instance.itemManager.GetItemById(randomizer.NextWithReplacement());
        }
        return itemFromChest;
    }

    /// <summary>
    /// Drops every new-item mark; no UI object is touched here.
    /// </summary>
    public void ClearNewItems()
    {
        newItemSlotIds.Clear();
    }

    /// <summary>
    /// Removes one occurrence of the slot id and clears the label on the first UI slot with that
    /// id; if no child matches, only the list changes.
    /// </summary>
    public void ClearNewItemAtSlot(int _slotId)
    {
        newItemSlotIds.Remove(_slotId);
        foreach (Transform slot in inventorySlots.transform)
        {
            if (slot.GetComponent<InventoryElementGridUi>().slotId == _slotId)
            {
                slot.GetComponent<InventoryElementGridUi>().ClearNewItemLabel();
                return;
            }
        }
    }

    /// <summary>
    /// Each later OrderBy becomes the primary key, while the stable sort keeps earlier orders as
    /// tie-breakers. Since false sorts before true, the last key puts LOCKED_GEAR_CHEST at the end,
    /// the one before puts EQUIPMENT_SOCKET_GEM just ahead of it, and so on back to WEAPON first;
    /// types not listed come before WEAPON. Within a type items go by rarity descending, then name.
    /// </summary>
    public void SortByRarity()
    {
        Dictionary<int, Item> buz = inventory.itemsDictionary
             .OrderBy(x => x.Value.name)
             .OrderByDescending(x => x.Value.rarity)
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
             .OrderBy(x => x.Value.itemType == Item.ItemType.LOCKED_GEAR_CHEST)
             .ToDictionary(x => x.Key, x => x.Value);

        // Items are written back to slots 0, 1, 2 and so on in the order buz enumerates, so gaps
        // between used slots close; itemsCount needs no change because it is keyed by item id.
        inventory.itemsDictionary.Clear();
        var slotId = 0;
        foreach (var item in buz)
        {
            inventory.itemsDictionary.Add(slotId, item.Value);
            slotId++;
        }
        UpdateInventory();
    }

     /// <summary>
     /// Highest level first, ties by rarity descending, then renumbered from slot 0 in the same way
     /// as SortByRarity.
     /// </summary>
     public void SortByLevel()
    {
        Dictionary<int, Item> buz = inventory.itemsDictionary
            .OrderByDescending(x => x.Value.level)
            .ThenByDescending(x => x.Value.rarity)
            .ToDictionary(x => x.Key, x => x.Value);

        inventory.itemsDictionary.Clear();
        var slotId = 0;
        foreach (var item in buz)
        {
            inventory.itemsDictionary.Add(slotId, item.Value);
            slotId++;
        }
        UpdateInventory();
    }

    /// <summary>
    /// Range(0, 101) gives 0 to 100: 61 to 100 (40 of 101) makes a LEGENDARY chest with the crystal
    /// image, 0 to 60 (61 of 101) keeps EPIC with the spiked image. Every other field is fixed, and
    /// the level comes from the caller.
    /// </summary>
    public Item GenerateLockedGearChest(int _chestLevel)
    {
        Item.Rarity rarity = Item.Rarity.EPIC;
        string chestImage = "Spiked_chest";
        var randomNumber = UnityEngine.Random.Range(0, 101);
        if (randomNumber > 60)
        {
            rarity = Item.Rarity.LEGENDARY;
            chestImage = "crystal_chest";
        }

        Item item = new Item
        {
            isGenerated = true,
            itemType = Item.ItemType.LOCKED_GEAR_CHEST,
            specialAbility = Item.SpecialAbility.LOCKED_GEAR_CHEST,
            image = chestImage,
            name = "Locked item box",
            level = _chestLevel,
            isSellable = true,
            isBuyable = true,
            isTrashable = true,
            isStackable = false,
            sellValue = 20,
            rarity = rarity
        };
        return item;
    }

    /// <summary>
    /// The reward takes the chest's own level and rarity, so a level 12 LEGENDARY chest asks the
    /// generator for a level 12 LEGENDARY item.
    /// </summary>
    public Item GenerateItemFromLockedGearChest(Item lockedChest)
    {
        var itemToRetrun = GameManager.instance.itemManager.GenerateItemForLevel(lockedChest.level, lockedChest.rarity, null, true, true);
        return itemToRetrun;
    }
}
