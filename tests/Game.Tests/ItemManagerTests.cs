/*
 * Checks ItemManager on a fresh instance for each test. Each listed id must resolve to a new copy
 * carrying that id. Scroll items must carry the level, note or recipe they open. Generated items
 * must follow the level, rarity and type asked for.
 */
using System.Linq;
using Xunit;

public class ItemManagerTests : GameTest
{
    private readonly ItemManager itemManager = new ItemManager();

    [Fact]
    public void EveryIdTheCodeNamesResolvesToAFreshCopy()
    {
        // Each Range(start, count) adds count ids from start; for example, Range(8000, 7) gives
        // 8000 to 8006 and Range(30001, 34) gives 30001 to 30034.
        int[] ids = new[] { 7000, 7001, 7004, 7005, 7006, 7008, 9001, 9002, 50040, 50041, 60035, 60036 }
            .Concat(Enumerable.Range(8000, 7)).Concat(Enumerable.Range(9050, 3)).Concat(Enumerable.Range(10000, 10))
            .Concat(Enumerable.Range(20000, 4)).Concat(Enumerable.Range(30001, 34)).Concat(Enumerable.Range(50000, 9))
            .Concat(Enumerable.Range(60000, 23)).ToArray();
        foreach (int id in ids)
        {
            Item item = itemManager.GetItemById(id);
            Assert.True(item != null, "item " + id);
            Assert.Equal(id, item.id);
            // A second lookup of the same id returns a different instance.
            Assert.NotSame(item, itemManager.GetItemById(id));
        }
        // Id 0 resolves to no item.
        Assert.Null(itemManager.GetItemById(0));
        // Duplicates are kept and the requested order is preserved.
        Assert.Equal(new[] { 7000, 8000, 7000 }, itemManager.GetItemsByIds(new System.Collections.Generic.List<int> { 7000, 8000, 7000 }).Select(i => i.id));
    }

    [Fact]
    public void ScrollItemsResolveByIdAndCarryWhatTheyOpen()
    {
        Item map = itemManager.GetMapItem("level3");
        Item note = itemManager.GetNoteItem(4);
        Item recipe = itemManager.GetRecipeItem(17);
        // A map carries its level name in the string value; a note or recipe carries its id in the
        // int value. Each one resolves back by id to its type.
        Assert.Equal("level3", map.specialAbilityStringValue);
        Assert.Equal(4, note.specialAbilityValue);
        Assert.Equal(17, recipe.specialAbilityValue);
        Assert.Equal(Item.ItemType.MAP, itemManager.GetItemById(map.id).itemType);
        Assert.Equal(Item.ItemType.NOTE, itemManager.GetItemById(note.id).itemType);
        Assert.Equal(Item.ItemType.FORGE_RECIPE, itemManager.GetItemById(recipe.id).itemType);
    }

    [Fact]
    public void GeneratedItemsFollowTheLevelRarityAndTypeAskedFor()
    {
        Item low = itemManager.GenerateItemForLevel(2, Item.Rarity.COMMON, Item.ItemType.WEAPON);
        Item high = itemManager.GenerateItemForLevel(20, Item.Rarity.LEGENDARY, Item.ItemType.WEAPON);
        // Generated items have id 0, are marked generated and do not stack.
        Assert.True(low.isGenerated && low.id == 0 && !low.IsStackable());
        Assert.Equal((2, Item.Rarity.COMMON, Item.ItemType.WEAPON), (low.level, low.rarity, low.itemType));
        Assert.Equal((20, Item.Rarity.LEGENDARY), (high.level, high.rarity));
        Assert.True(high.damageMax > low.damageMax && high.sellValue > low.sellValue);
        Assert.True(itemManager.GenerateItemForLevel(5, Item.Rarity.RARE, Item.ItemType.ARMOR).defense > 0);

        // With no type given, the level and rarity are still honored, the item has at least one
        // socket, and its id resolves to nothing.
        Item locked = itemManager.GenerateItemForLevel(7, Item.Rarity.EPIC, null, true, true);
        Assert.Equal((7, Item.Rarity.EPIC), (locked.level, locked.rarity));
        Assert.True(locked.numberOfSockets >= 1);
        Assert.Null(itemManager.GetItemById(locked.id));
    }
}
