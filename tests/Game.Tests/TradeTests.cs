/*
 * Tests trading at level1's NPCs through drop zones: the blacksmith's stock and prices for buying
 * and selling, and the lucky chest vendor whose chests stay in stock after a sale. Each test
 * clicks the NPC and opens its panel, then Drop fills the shared drag element as a drag would and
 * sends OnDrop to a named slot, which settles the trade from where the item was dragged from.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TradeTests : GameTest
{
    [Fact]
    public void TheBlacksmithSellsHisStockAndBuysTheHeroesItems()
    {
        GameManager gm = World.Load("level1", () =>
        {
            // The hook adds the objects the blacksmith's scripts look up, a player drop zone set
            // to slot 3 and an NPC drop zone.
            new GameObject("BlacksmithWithHammer", typeof(Animator));
            new GameObject("BlacksmithNpc", typeof(NpcClick));
            new GameObject("InventorySlot", typeof(InventoryDropzone)).GetComponent<InventoryDropzone>().slotId = 3;
            new GameObject("NpcSlot", typeof(InventoryDropzoneNpc));
        });
        Engine.SendMessage(GameObject.Find("BlacksmithNpc"), "OnMouseDown");
        gm.OpenNpcPanel();

        Inventory stock = gm.npcInventoryManager.inventory;
        Assert.True(gm.isNpcPanelOpen);
        // The stock always holds these five ids among 12 to 16 items, so part of it varies between
        // runs.
        Assert.Subset(stock.itemsDictionary.Values.Select(i => i.id).ToHashSet(), new[] { 50001, 30002, 30001, 30031, 30032 }.ToHashSet());
        Assert.InRange(stock.itemsDictionary.Count, 12, 16);

        int runeSlot = stock.GetItemSlotId(30002);
        gm.inventoryManager.inventory.goldAmount = 100;
        // 100 gold is not enough for the item: gold and count stay as they were.
        Drop("InventorySlot", stock.GetItemAtSlotId(runeSlot), runeSlot, "npcPanelNpc");
        Assert.Equal((100, 0), (gm.inventoryManager.inventory.goldAmount, gm.inventoryManager.inventory.GetItemCount(30002)));

        gm.inventoryManager.inventory.goldAmount = 300;
        Drop("InventorySlot", stock.GetItemAtSlotId(runeSlot), runeSlot, "npcPanelNpc");
        // With 300 gold the purchase costs 250 and lands in inventory slot 3, the slot the drop
        // zone was set to, while one piece stays in stock.
        Assert.Equal((50, 1), (gm.inventoryManager.inventory.goldAmount, gm.inventoryManager.inventory.GetItemCount(30002)));
        Assert.Equal(30002, gm.inventoryManager.inventory.GetItemAtSlotId(3).id);
        Assert.Equal(1, stock.GetItemCount(30002));

        gm.inventoryManager.AddItem(gm.itemManager.GetItemById(7004), false, 3, 5);
        Drop("NpcSlot", gm.inventoryManager.inventory.GetItemAtSlotId(5), 5, "npcPanelInventory");
        // Selling three of item 7004 pays 60 each, 50 + 180 = 230, and puts the three into the
        // NPC's stock.
        Assert.Equal(50 + 3 * 60, gm.inventoryManager.inventory.goldAmount);
        Assert.Null(gm.inventoryManager.inventory.GetItemAtSlotId(5));
        Assert.Equal(3, stock.GetItemCount(7004));
    }

    [Fact]
    public void TheLuckyChestVendorSellsChestsWithoutRunningOut()
    {
        GameManager gm = World.Load("level1", () =>
        {
            new GameObject("BlacksmithWithHammer", typeof(Animator));
            new GameObject("BlacksmithNpc", typeof(NpcClick));
            new GameObject("LuckyChestVendorNPC", typeof(Animator));
            new GameObject("VendorNpc", typeof(NpcClick)).GetComponent<NpcClick>().npc = BaseNpc.Npc.LUCKY_CHEST_VENDOR;
            new GameObject("InventorySlot", typeof(InventoryDropzone));
        });
        // The blacksmith's panel is opened first and then the vendor's, whose stock is the one
        // read after.
        Engine.SendMessage(GameObject.Find("BlacksmithNpc"), "OnMouseDown");
        gm.OpenNpcPanel();
        Engine.SendMessage(GameObject.Find("VendorNpc"), "OnMouseDown");
        gm.OpenNpcPanel();

        Inventory stock = gm.npcInventoryManager.inventory;
        int[] ids = stock.itemsDictionary.Values.Select(i => i.id).ToArray();
        // The vendor's stock holds its five chest ids in this order, with three or four empty
        // entries of id 0 among them.
        Assert.Equal(new[] { 50008, 50004, 50005, 50006, 50007 }, ids.Where(id => id != 0));
        Assert.InRange(ids.Count(id => id == 0), 3, 4);

        gm.inventoryManager.inventory.goldAmount = 300;
        int chestSlot = stock.GetItemSlotId(50004);
        Drop("InventorySlot", stock.GetItemAtSlotId(chestSlot), chestSlot, "npcPanelNpc");
        // A chest costs 250 of 300 gold, and the stock still has one afterwards.
        Assert.Equal((50, 1), (gm.inventoryManager.inventory.goldAmount, gm.inventoryManager.inventory.GetItemCount(50004)));
        Assert.Equal(1, stock.GetItemCount(50004));
    }

    private static void Drop(string slot, Item item, int fromSlot, string from)
    {
        // The draggedFrom text tells the drop zone whether the item came from the NPC's panel or
        // the player's inventory.
        InventoryDragElement drag = GameManager.instance.inventoryManager.inventoryDragElement;
        drag.item = item;
        drag.slotId = fromSlot;
        drag.draggedFrom = from;
        Engine.SendMessage(GameObject.Find(slot), "OnDrop", new PointerEventData(EventSystem.current));
    }
}
