/*
 * Checks that chests, floor loot, drops, breakable pots and notes each give their contents once,
 * and stay taken after a save and load. Near puts each object 3 units in front of the party, and
 * Click sends OnMouseDown to it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class LootTests : GameTest
{
    [Fact]
    public void ChestsFloorLootPotsAndNotesGiveTheirContentsOnceAndStayTakenAfterReload()
    {
        GameManager gm = World.Load("level1", () =>
        {
            Chest chest = Near("Chest1", typeof(Animator)).AddComponent<Chest>();
            chest.isRandom = false;
            chest.itemIds = new List<int> { 7004 };
            chest.goldAmount = 50;
            Chest locked = Near("Chest2", typeof(Animator)).AddComponent<Chest>();
            locked.isRandom = false;
            locked.itemIds = new List<int> { 7005 };
            locked.keyId = 9001;
            Near("Loot1").AddComponent<ItemOnFloor>().itemIds = new List<int> { 7000 };
            GameObject far = Near("Loot2");
            far.transform.position = new Vector3(0f, 0f, 30f);
            far.AddComponent<ItemOnFloor>().goldAmount = 500;
            Near("Drop1").AddComponent<Drop>().goldAmount = 7;
            GameObject pot = Near("Pot1", typeof(BoxCollider), typeof(AudioSource));
            pot.tag = "breakable";
            pot.transform.SetParent(new GameObject("Breakables").transform);
            World.Child(pot, "Intact");
            World.Child(pot, "Broken").SetActive(false);
            Breakable breakable = pot.AddComponent<Breakable>();
            breakable.isRandom = false;
            breakable.goldAmount = 30;
            Near("Note3").AddComponent<ScrollOnTheFloor>().noteId = 3;
        });
        Inventory inventory = gm.inventoryManager.inventory;

        // With no free slots the chest stays closed. With 25 slots, two clicks give one 7004 and
        // 50 gold: the second click adds nothing.
        inventory.numberOfSlots = 0;
        Click("Chest1");
        Assert.False(GameObject.Find("Chest1").GetComponent<Chest>().isOpened);
        inventory.numberOfSlots = 25;
        Click("Chest1");
        Click("Chest1");
        Assert.Equal((1, 50), (inventory.GetItemCount(7004), inventory.goldAmount));

        Chest locked = GameObject.Find("Chest2").GetComponent<Chest>();
        // A click alone does not open the locked chest. Key 9002 is refused and key 9001 opens it
        // and gives its 7005.
        Click("Chest2");
        Assert.False(locked.UseKey(gm.itemManager.GetItemById(9002)));
        Assert.Equal(0, inventory.GetItemCount(7005));
        Assert.True(locked.UseKey(gm.itemManager.GetItemById(9001)));
        Assert.Equal(1, inventory.GetItemCount(7005));

        Click("Loot1");
        // Loot2 was moved 30 units away; it stays in the scene, and its 500 gold is not in the
        // total.
        Click("Loot2");
        Click("Drop1");
        // The pot is clicked twice but pays its 30 gold only once.
        Click("Pot1");
        Click("Pot1");
        // Picking up note 3 gives one item 41003 and lists note 3 in pickedUpNotes, while
        // foundNotes stays empty.
        Click("Note3");
        Engine.Step();
        Assert.Null(GameObject.Find("Loot1"));
        Assert.NotNull(GameObject.Find("Loot2"));
        Assert.Null(GameObject.Find("Drop1"));
        Assert.NotNull(GameObject.Find("Broken"));
        // Gold sums the chest, the drop and the pot: 50 + 7 + 30 = 87.
        Assert.Equal((1, 1, 50 + 7 + 30), (inventory.GetItemCount(7000), inventory.GetItemCount(41003), inventory.goldAmount));

        SaveManager.Save(gm);
        // Two frames after loading, the taken chest, loot, pot and note all stay taken.
        SaveManager.Load();
        Engine.Step();
        Engine.Step();
        Assert.True(GameObject.Find("Chest1").GetComponent<Chest>().isOpened);
        Assert.Null(GameObject.Find("Loot1"));
        Assert.NotNull(GameObject.Find("Broken"));
        Assert.Null(GameObject.Find("Note3"));
        Assert.Equal(new List<int> { 3 }, gm.pickedUpNotes);
        Assert.Empty(gm.foundNotes);
    }

    private static GameObject Near(string name, params System.Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.position = new Vector3(0f, 0f, 3f);
        return go;
    }

    private static void Click(string name)
    {
        Engine.SendMessage(GameObject.Find(name), "OnMouseDown");
    }
}
