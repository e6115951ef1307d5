/*
 * Exercises the storage chest through its popup buttons and drop zones: putting items in, swapping
 * slots, taking items out, refusing an item when full, growing the chest and sorting it by level.
 * Items reach the popup through GuiManager.ShowItemInfo with a click source and a slot id, which
 * decide which button is shown and which slot PutIntoStorage or GetFromStorage works on. The chest
 * panel is opened by sending OnMouseDown to the chest object that each load hook adds.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Source = ItemInfoPopupUi.ClickSource;

public class StorageTests : GameTest
{
    [Fact]
    public void TheChestKeepsWhatIsPutInAndGivesItBack()
    {
        // The hook adds the chest object with its click handler, which opens the panel on
        // mouse-down.
        GameManager gm = World.Load("level1", () => new GameObject("StorageChest", typeof(StorageChestClick)));
        ItemInfoPopupUi popup = GuiManager.instance.itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>();
        StorageChestManager chest = StorageChestManager.instance;
        chest.BuildSlots();
        Engine.SendMessage(GameObject.Find("StorageChest"), "OnMouseDown");
        Assert.True(chest.IsPanelOpen() && chest.storageChestPanelGo.activeSelf);

        // Three of item 7004 go to inventory slot 0 and a generated rare weapon to slot 1.
        gm.inventoryManager.AddItem(gm.itemManager.GetItemById(7004), false, 3, 0);
        Item sword = gm.itemManager.GenerateItemForLevel(4, Item.Rarity.RARE, Item.ItemType.WEAPON);
        gm.inventoryManager.AddItem(sword, false, 1, 1);
        GuiManager.instance.ShowItemInfo(gm.inventoryManager.inventory.GetItemAtSlotId(0), Vector2.zero, Source.Inventory, 0);
        Assert.True(popup.buttonPutIntoStorage.activeSelf);
        popup.PutIntoStorage();
        GuiManager.instance.ShowItemInfo(sword, Vector2.zero, Source.Inventory, 1);
        popup.PutIntoStorage();
        Assert.Empty(gm.inventoryManager.inventory.itemsDictionary);
        // The chest fills its slots in order: the stack of three at 0, the weapon at 1, with the
        // count kept per id.
        Assert.Equal((7004, 3, sword), (chest.storage.GetItemAtSlotId(0).id, chest.storage.GetItemCount(7004), chest.storage.GetItemAtSlotId(1)));
        Assert.Equal("3", chest.chestInventoryContainerTransform.GetChild(0).GetComponent<StorageChestElement>().piecesText.text);
        // The space text reads used over total slots, here 2 of them.
        Assert.Equal("2/" + chest.GetNumberOfSlots(), chest.spaceAmountText.text);

        Engine.Step();
        InventoryDragElement drag = gm.inventoryManager.inventoryDragElement;
        (drag.item, drag.slotId, drag.draggedFrom) = (chest.storage.GetItemAtSlotId(0), 0, "storageChest");
        GameObject slot1 = chest.chestInventoryContainerTransform.GetChild(1).GetComponent<StorageChestElement>().storageChestDropzone.gameObject;
        Engine.SendMessage(slot1, "OnDrop", new PointerEventData(EventSystem.current));
        // Dropping on the occupied slot 1 swaps the two items, and the id count still lists only
        // 7004.
        Assert.Equal((sword, 7004), (chest.storage.GetItemAtSlotId(0), chest.storage.GetItemAtSlotId(1).id));
        Assert.Equal(new[] { 7004 }, chest.storage.itemsCount.Keys);

        // With the chest as source the popup offers taking out; the whole stack of three returns
        // to the inventory.
        GuiManager.instance.ShowItemInfo(chest.storage.GetItemAtSlotId(1), Vector2.zero, Source.StorageChest, 1);
        Assert.True(popup.buttonGetFromStorage.activeSelf);
        popup.GetFromStorage();
        Assert.Equal(3, gm.inventoryManager.inventory.GetItemCount(7004));
        Assert.Null(chest.storage.GetItemAtSlotId(1));
    }

    [Fact]
    public void AFullChestRefusesMoreUntilItGrowsAndSortingPacksByLevel()
    {
        GameManager gm = World.Load("level1", () => new GameObject("StorageChest", typeof(StorageChestClick)));
        ItemInfoPopupUi popup = GuiManager.instance.itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>();
        StorageChestManager chest = StorageChestManager.instance;
        // Four page buttons are built and registered with GuiManager, which turns them on
        // according to the chest's size.
        for (int page = 1; page <= 4; page++)
        {
            StoragePageButton button = Inspector.Wire(new GameObject("StoragePage" + page).AddComponent<StoragePageButton>());
            button.pageNr = page;
            GuiManager.instance.storagePageButtons.Add(button);
        }
        // 25 slots; filling them with levels i × 7 % 10 + 1 gives 1, 8, 5, 2, 9, … so every level
        // from 1 to 10 appears out of order and sorting has work.
        chest.storage.numberOfSlots = 25;
        chest.BuildSlots();
        Engine.Step();
        for (int i = 0; i < chest.GetNumberOfSlots(); i++)
        {
            Assert.True(chest.AddItem(gm.itemManager.GenerateItemForLevel(i * 7 % 10 + 1), 1));
        }
        Engine.SendMessage(GameObject.Find("StorageChest"), "OnMouseDown");
        // With 25 slots the second page button is off.
        Assert.False(GuiManager.instance.storagePageButtons[1].button.interactable);

        Item sword = gm.itemManager.GenerateItemForLevel(20);
        gm.inventoryManager.AddItem(sword, false, 1, 0);
        GuiManager.instance.ShowItemInfo(sword, Vector2.zero, Source.Inventory, 0);
        popup.PutIntoStorage();
        // A full chest leaves the sword in its inventory slot and reports the lack of space on the
        // overlay.
        Assert.Same(sword, gm.inventoryManager.inventory.GetItemAtSlotId(0));
        Assert.Equal("Dynamic/Not enough space in the storage chest.", World.Overlay());

        gm.isStorageChestAdditionalSpaceQuest1Completed = true;
        // The quest flag grows the chest only once BuildSlots runs again: page 2 is then on and
        // page 3 still off.
        chest.BuildSlots();
        Engine.SendMessage(GameObject.Find("StorageChest"), "OnMouseDown");
        Assert.Equal((true, false), (GuiManager.instance.storagePageButtons[1].button.interactable, GuiManager.instance.storagePageButtons[2].button.interactable));
        GuiManager.instance.storagePageButtons[1].Click();
        // Page 2 scrolls the chest view to y 475, and the sword now fits.
        Assert.Equal(new Vector2(0, 475), GuiManager.instance.storageChestRectTransform.anchoredPosition);
        GuiManager.instance.ShowItemInfo(sword, Vector2.zero, Source.Inventory, 0);
        popup.PutIntoStorage();
        Assert.Empty(gm.inventoryManager.inventory.itemsDictionary);

        GuiManager.instance.SortStorageButtonByLevelClick();
        // After sorting, the used slots read from 0 up must run from high level to low, with the
        // level-20 sword first and the view scrolled back to the top.
        int[] levels = Enumerable.Range(0, chest.storage.GetUsedSpace()).Select(slot => chest.storage.GetItemAtSlotId(slot).level).ToArray();
        Assert.Equal(levels.OrderByDescending(l => l), levels);
        Assert.Equal(20, levels[0]);
        Assert.Equal(Vector2.zero, GuiManager.instance.storageChestRectTransform.anchoredPosition);
    }
}
