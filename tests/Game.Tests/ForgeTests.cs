/*
 * Drives the magic forge through its panel. OpenForge loads a level with a clickable forge, wires
 * six input slots into the forge panel and opens the forge with a click. Forge puts the items in
 * the bag and then into the forge inputs, starts the forge, runs one second, and takes the result.
 * The tests cover recipe scrolls that fill the inputs, rarity upgrades, tiers, sockets, gem
 * removal, refused or failing inputs, and salvage.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ForgeTests : GameTest
{
    /// <summary>
    /// Both fields are set by OpenForge, which each test calls first.
    /// </summary>
    private GameManager gm;
    private MagicForgeManager forge;

    /// <summary>A level with the forge panel's six input slots, as its inspector lists them, and a click on the forge.</summary>
    private void OpenForge()
    {
        gm = World.Load("level1", () => new GameObject("MagicForge", typeof(MagicForgeWorldClick)));
        forge = MagicForgeManager.instance;
        // Each input stays inactive until it is wired and parented, then it is switched on.
        for (int i = 0; i < 6; i++)
        {
            var go = new GameObject("ForgeInput" + i, typeof(RectTransform));
            go.SetActive(false);
            ForgeInput input = Inspector.Wire(go.AddComponent<ForgeInput>());
            input.image.gameObject.AddComponent<CanvasGroup>();
            forge.forgeInputs.Add(input);
            go.transform.SetParent(forge.forgePanel.transform);
            go.SetActive(true);
        }
        Engine.SendMessage(GameObject.Find("MagicForge"), "OnMouseDown");
    }

    private Item Forge(params Item[] items)
    {
        foreach (Item item in items)
        {
            Inventory inventory = gm.inventoryManager.inventory;
            // Items already in the bag, such as the sword reused across forges, are not added
            // again.
            if (!inventory.itemsDictionary.ContainsValue(item))
            {
                gm.inventoryManager.AddItem(item, false);
            }
            // Finds the bag key holding the item: the same instance, or, for a stackable item, any
            // entry with the same id.
            forge.AddItem(item, inventory.itemsDictionary.First(p => p.Value == item || item.IsStackable() && p.Value.id == item.id).Key);
        }
        forge.StartForge();
        // One second of frames lets the forge finish before the result is read.
        Engine.Step(1f);
        Item result = forge.forgeResult.item;
        forge.forgeResult.TakeItem();
        return result;
    }

    private Item Get(int id)
    {
        return gm.itemManager.GetItemById(id);
    }

    private Item Gear(Item.Rarity rarity, int level = 10, Item.ItemType type = Item.ItemType.WEAPON)
    {
        return gm.itemManager.GenerateItemForLevel(level, rarity, type);
    }

    [Fact]
    public void ARecipeScrollShowsItsRecipeWhichFillsTheForgeForThePotion()
    {
        OpenForge();
        Assert.True(forge.isMagicForgeOpen);
        ItemInfoPopupUi popup = GuiManager.instance.itemInfoPopupInventory.GetComponent<ItemInfoPopupUi>();
        foreach (int id in new[] { 30003, 30006, 30001 })
        {
            gm.inventoryManager.AddItem(Get(id), false);
        }
        // Recipe 2's scroll goes into bag slot 10 and is used from the inventory popup.
        Item scroll = gm.itemManager.GetRecipeItem(2);
        gm.inventoryManager.AddItem(scroll, false, 1, 10);
        GuiManager.instance.ShowItemInfo(scroll, Vector2.zero, ItemInfoPopupUi.ClickSource.Inventory, 10);
        popup.UseItem();
        Assert.True(forge.recipesPanelGo.activeSelf && forge.fillButtonGo.activeSelf);
        Assert.Equal(forge.GetRecipeById(2).recipeName, forge.recipesPanelNameText.text);
        // Fill moves the recipe's three ingredients from the bag into the inputs in recipe order.
        // After it the bag is empty, scroll included.
        forge.Fill();
        Assert.Equal(new[] { 30003, 30006, 30001 }, forge.forgeInputs.Where(i => i.item != null).Select(i => i.item.id));
        Assert.Empty(gm.inventoryManager.inventory.itemsDictionary);

        forge.StartForge();
        Engine.Step(1f);
        Assert.All(forge.forgeInputs, i => Assert.Null(i.item));
        forge.forgeResult.TakeItem();
        // Recipe 2 yields one item 7004.
        Assert.Equal(1, gm.inventoryManager.inventory.GetItemCount(7004));

        foreach (int id in Enumerable.Range(1, 17))
        {
            forge.RecipeFound(id);
        }
        forge.OpenRecipesPanel();
        Engine.Step();
        // After all 17 recipes are found, the panel has one button for each recipe, compared in id
        // order.
        Assert.Equal(Enumerable.Range(1, 17), forge.recipesPanelButtonParentTransform.Cast<Transform>()
            .Select(t => t.GetComponent<RecipesPanelButtonUi>().recipe.id).OrderBy(id => id));
    }

    [Fact]
    public void EachRecipeChangesOnlyWhatItsInputsAllow()
    {
        OpenForge();
        // The four gear levels average (8+10+12+14)/4 = 11, the result's level; the result is
        // UNCOMMON and stays a weapon.
        Item upgraded = Forge(Gear(Item.Rarity.COMMON, 8), Gear(Item.Rarity.RARE, 10), Gear(Item.Rarity.UNCOMMON, 12),
            Gear(Item.Rarity.EPIC, 14), Get(30001));
        Assert.Equal((Item.Rarity.UNCOMMON, 11, Item.ItemType.WEAPON), (upgraded.rarity, upgraded.level, upgraded.itemType));

        Item sword = Gear(Item.Rarity.COMMON, 20);
        int damage = sword.damageMax;
        // 30002 upgrades the sword in place: the same instance comes back at tier 2 with higher
        // damageMax.
        Assert.Same(sword, Forge(sword, Get(30002)));
        Assert.Equal(2, sword.tier);
        Assert.True(sword.damageMax > damage);

        // This five-item recipe adds one socket.
        Assert.Same(sword, Forge(sword, Get(30033), Get(30029), Get(10007), Get(10006), Get(10004)));
        Assert.Equal(1, sword.numberOfSockets);
        Assert.Same(sword, Forge(sword, Get(60000)));
        Assert.Equal(60000, sword.socket1ItemId);
        // With one socket already filled by 60000, the forge refuses 60001 and shows its message
        // on the overlay.
        Forge(sword, Get(60001));
        Assert.Equal(0, sword.socket2ItemId);
        Assert.Equal("Dynamic/The forge is not accepting these items.", World.Overlay());
        // ResetInput clears the inputs the refused forge left behind.
        forge.ResetInput();
        // This recipe takes the gem out again, and socket1 reads 0.
        Assert.Same(sword, Forge(sword, Get(10008), Get(10005), Get(30021)));
        Assert.Equal(0, sword.socket1ItemId);

        // Five 30030s alone yield nothing, and so does a mixed six-item set. Four 30030s with
        // 30001 yield item 50002.
        Assert.Null(Forge(Get(30030), Get(30030), Get(30030), Get(30030), Get(30030)));
        forge.ResetInput();
        Assert.Null(Forge(Get(30004), Get(30005), Get(30006), Get(30007), Get(30001), Get(30030)));
        forge.ResetInput();
        Assert.Equal(50002, Forge(Get(30030), Get(30030), Get(30030), Get(30030), Get(30001)).id);

        // 30032 salvages the sword: once the salvage result is taken, the sword is gone from the
        // bag and one 30002 is in it.
        Forge(sword, Get(30032));
        forge.TakeSalvageResultButton();
        Assert.False(gm.inventoryManager.inventory.itemsDictionary.ContainsValue(sword));
        Assert.Equal(1, gm.inventoryManager.inventory.GetItemCount(30002));
    }
}
