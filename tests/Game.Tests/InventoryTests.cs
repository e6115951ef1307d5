/*
 * Tests the bag and the character sheet through simulated pointer events. Load builds level1 with
 * a LeftWeapon dropzone on the sheet and a Trash dropzone, then opens the inventory. Drag sends
 * OnBeginDrag to the source slot's Icon, OnDrop to the target and OnEndDrag back to the Icon.
 * Click sends OnPointerClick to the Icon. Slot names are resolved by child index under
 * InventorySlots.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Side = CharacterSheetManager.PlayerPosition;
using Slot = CharacterSheetManager.SlotId;

public class InventoryTests : GameTest
{
    [Fact]
    public void DragsMoveEquipWithLevelAndTypeChecksAndTrash()
    {
        GameManager gm = Load();
        InventoryManager inventory = gm.inventoryManager;
        // staff and heavy are both item 8001 but separate instances; heavy is raised to level 5 so
        // it fails the level check.
        Item sword = gm.itemManager.GetItemById(8000), staff = gm.itemManager.GetItemById(8001), heavy = gm.itemManager.GetItemById(8001);
        heavy.level = 5;
        // Added in order, these fill bag slots 0 to 5: sword, staff, heavy, 8004, 7004, 9001.
        foreach (Item item in new[] { sword, staff, heavy, gm.itemManager.GetItemById(8004), gm.itemManager.GetItemById(7004), gm.itemManager.GetItemById(9001) })
        {
            inventory.AddItem(item, false);
        }

        Drag("Slot0", "Slot6");
        Assert.Equal((null, sword), (inventory.inventory.GetItemAtSlotId(0), inventory.inventory.GetItemAtSlotId(6)));
        // The sword equips. heavy in Slot2 is refused on level with the overlay message, and the
        // 8004 in Slot3 is refused too, so the sword stays equipped.
        Drag("Slot6", "LeftWeapon");
        Drag("Slot2", "LeftWeapon");
        Drag("Slot3", "LeftWeapon");
        Assert.Equal(sword, gm.characterSheetManager.GetEquippedWeapon(Side.LEFT));
        Assert.Equal("Your level is not high enough to equip this item!", GameObject.Find("OverlayInfoText").GetComponent<Text>().text);
        // Six items were added and the sword is equipped, so five remain in the bag.
        Assert.Equal(5, inventory.inventory.itemsDictionary.Count);
        // Dropping the staff on the filled weapon slot swaps them: the sword goes back into the
        // staff's bag slot 1.
        Drag("Slot1", "LeftWeapon");
        Assert.Equal(staff, gm.characterSheetManager.GetEquippedWeapon(Side.LEFT));
        Assert.Equal(sword, inventory.inventory.GetItemAtSlotId(1));

        // 7004 is gone after one drop on the trash. The first drop of Slot5 leaves one 9001, and
        // only the second drop removes it.
        Drag("Slot4", "Trash");
        Drag("Slot5", "Trash");
        Assert.Equal((0, 1), (inventory.inventory.GetItemCount(7004), inventory.inventory.GetItemCount(9001)));
        Drag("Slot5", "Trash");
        Assert.Equal(0, inventory.inventory.GetItemCount(9001));
    }

    [Fact]
    public void UsingALuckyChestAMapOrARecipeUsesItUp()
    {
        GameManager gm = Load();
        Inventory inventory = gm.inventoryManager.inventory;
        // A lucky chest, a map and a recipe, in bag slots 0 to 2.
        foreach (int id in new[] { 50004, 40001, 42002 })
        {
            gm.inventoryManager.AddItem(gm.itemManager.GetItemById(id), false);
        }
        ItemInfoPopupUi popup = GuiManager.instance.itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>();

        for (int slot = 0; slot < 3; slot++)
        {
            Click("Slot" + slot);
            Assert.True(popup.buttonUseItem.activeSelf);
            popup.UseItem();
        }
        // All three are used up. The one item left is a generated item in slot 3, given by the
        // lucky chest.
        Assert.Single(inventory.itemsDictionary);
        Assert.True(inventory.GetItemAtSlotId(3).isGenerated);
        // The map adds "level1" to foundMaps and the recipe adds recipe 2 to foundRecipes.
        Assert.Contains("level1", gm.foundMaps);
        Assert.Contains(2, MagicForgeManager.instance.foundRecipes);
    }

    [Fact]
    public void ThePopupEquipsIntoTheComparedSlotAndUnequipsFromTheSheet()
    {
        GameManager gm = Load();
        CharacterSheetManager sheet = gm.characterSheetManager;
        // Both rings are level 1, so the level check passes.
        Item worn = gm.itemManager.GenerateItemForLevel(1, Item.Rarity.COMMON, Item.ItemType.RING);
        Item ring = gm.itemManager.GenerateItemForLevel(1, Item.Rarity.RARE, Item.ItemType.RING);
        sheet.AddItemAtSlot(Slot.RING1, worn, Side.LEFT);
        gm.inventoryManager.AddItem(ring, false, 1, 0);
        // Compare and EquipLeft go through the left compare popup, which gets its own wired
        // ItemInfoPopupUi.
        Inspector.Wire(GuiManager.instance.itemInfoPopupCompareLeft.AddComponent<ItemInfoPopupUi>());
        ItemInfoPopupUi popup = GuiManager.instance.itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>();

        Click("Slot0");
        Assert.True(popup.buttonCompare.activeSelf);
        popup.Compare();
        popup.EquipLeft();
        // Equipping from the compare swaps the rings: the rare one goes into the left RING1, and
        // the worn one goes back to bag slot 0.
        Assert.Equal((ring, worn), (sheet.GetItemAtSlot(Slot.RING1, Side.LEFT), gm.inventoryManager.inventory.GetItemAtSlotId(0)));

        // Opening the popup from the character sheet, with RING1 as its slot, offers Unequip.
        GuiManager.instance.ShowItemInfo(ring, Vector2.zero, ItemInfoPopupUi.ClickSource.CharacterSheet, (int)Slot.RING1);
        Assert.True(popup.buttonUnequip.activeSelf);
        popup.Unequip();
        Assert.Null(sheet.GetItemAtSlot(Slot.RING1, Side.LEFT));
        Assert.Equal(1, gm.inventoryManager.inventory.GetItemCount(ring.id));
    }

    [Fact]
    public void APanelElementShownAgainMidEntranceEndsOnItsSpot()
    {
        var element = new GameObject("Panel", typeof(RectTransform));
        RectTransform rect = element.GetComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(10, 20);
        element.AddComponent<AnimateUiElement>();
        // The element is switched off and on 0.1 s into its entrance, and after another second it
        // must be back at (10, 20).
        Engine.Step(0.1f);
        element.SetActive(false);
        element.SetActive(true);
        Engine.Step(1f);
        Assert.Equal(new Vector2(10, 20), rect.anchoredPosition);
    }

    private static GameManager Load()
    {
        GameManager gm = World.Load("level1", () =>
        {
            // LeftWeapon sits under LeftSheet and takes only weapons, for the WEAPON slot.
            GameObject weapon = World.Child(GameObject.Find("LeftSheet"), "LeftWeapon", typeof(Image));
            Icon(weapon);
            CharacterSheetDropzone dropzone = weapon.AddComponent<CharacterSheetDropzone>();
            dropzone.allowedItemType = Item.ItemType.WEAPON;
            dropzone.slotId = CharacterSheetManager.SlotId.WEAPON;
            World.Child(GameObject.Find("InventoryPanel"), "Trash", typeof(AudioSource), typeof(InventoryTrashDropzone));
        });
        gm.OpenInventoryPanel();
        Engine.Step();
        return gm;
    }

    private static ItemDraggable Icon(GameObject slot)
    {
        return World.Child(slot, "Icon", typeof(Image), typeof(ItemDraggable)).GetComponent<ItemDraggable>();
    }

    // The bag's slots are the copies of the slot prefab, in slot order.
    private static GameObject Find(string name)
    {
        // For "Slot12", Substring(4) gives "12", the child index under InventorySlots. Any other
        // name is found directly.
        return name.StartsWith("Slot") ? GameObject.Find("InventorySlots").transform.GetChild(int.Parse(name.Substring(4))).gameObject : GameObject.Find(name);
    }

    private static void Drag(string from, string to)
    {
        var pointer = new PointerEventData(EventSystem.current);
        GameObject icon = Find(from).transform.Find("Icon").gameObject;
        Engine.SendMessage(icon, "OnBeginDrag", pointer);
        Engine.SendMessage(Find(to), "OnDrop", pointer);
        Engine.SendMessage(icon, "OnEndDrag", pointer);
    }

    private static void Click(string slot)
    {
        Engine.SendMessage(Find(slot).transform.Find("Icon").gameObject, "OnPointerClick", new PointerEventData(EventSystem.current));
    }
}
