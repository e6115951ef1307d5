/*
 * Checks, on a hand-built and inactive GameManager, that equipping and unequipping through a
 * CharacterSheetManager updates the equipped weapon, each side's gear score and the left hero's
 * calculated defense.
 */
using UnityEngine;
using Xunit;
using Slot = CharacterSheetManager.SlotId;
using Side = CharacterSheetManager.PlayerPosition;

public class CharacterSheetManagerTests : GameTest
{
    [Fact]
    public void EquipAndUnequipChangeTheWeaponStatsAndGearScore()
    {
        // Awake is deferred on an inactive object, so only what the sheet reads is set up.
        var go = new GameObject("GameManager");
        go.SetActive(false);
        GameManager gm = GameManager.instance = go.AddComponent<GameManager>();
        gm.itemManager = new ItemManager();
        gm.leftPlayerManager = go.AddComponent<LeftPlayer>();
        gm.rightPlayerManager = go.AddComponent<RightPlayer>();
        gm.leftPlayerManager.stat = new Stat();
        gm.rightPlayerManager.stat = new Stat();
        var sheet = new CharacterSheetManager();
        Item sword = gm.itemManager.GetItemById(8000);
        Item boots = gm.itemManager.GetItemById(8002);
        // With addDefense set to 3, the defense check below covers both bonuses: base defense plus
        // addDefense plus the boots' own defense.
        boots.addDefense = 3;

        Assert.Null(sheet.GetEquippedWeapon(Side.LEFT));
        sheet.AddItemAtSlot(Slot.WEAPON, sword, Side.LEFT);
        sheet.AddItemAtSlot(Slot.BOOTS, boots, Side.LEFT);
        Assert.Same(sword, sheet.GetEquippedWeapon(Side.LEFT));
        Assert.Null(sheet.GetEquippedWeapon(Side.RIGHT));
        Assert.Equal(sword.GetGearScore() + boots.GetGearScore(), sheet.GetGearScoreForLeft());
        Assert.Equal(0, sheet.GetGearScoreForRight());
        Assert.Equal(gm.leftPlayerManager.stat.defense + boots.addDefense + boots.defense, gm.leftPlayerManager.stat.calculatedDefense);

        // Once the weapon comes off, the left score must equal the boots' score alone.
        sheet.RemoveItemAtSlot(Slot.WEAPON, Side.LEFT);
        Assert.Null(sheet.GetItemAtSlot(Slot.WEAPON, Side.LEFT));
        Assert.Equal(boots.GetGearScore(), sheet.GetGearScoreForLeft());
    }
}
