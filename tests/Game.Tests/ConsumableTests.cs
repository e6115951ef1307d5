/*
 * Tests consumables used through one ConsumableButton per side, which Load adds under the level's
 * Canvas. Equip puts an item in the consumable slot and calls UpdateSheet, then the button uses
 * it. The tests read health, mana, points, buffs and daily-dungeon timers afterwards.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Slot = CharacterSheetManager.SlotId;
using Side = CharacterSheetManager.PlayerPosition;

public class ConsumableTests : GameTest
{
    [Fact]
    public void PotionsHealAndRestoreManaAndResurrectionNeedsADeadHero()
    {
        GameManager gm = Load();
        ConsumableButton left = Button("left"), right = Button("right");
        Stat hero = gm.leftPlayerManager.stat;
        (hero.maxHealthPoints, hero.healthPoints, hero.maxManaPoints, hero.manaPoints) = (200f, 20f, 100f, 0f);

        // From 20 of 200 health, two uses of item 7004 reach 120 and empty the slot; item 7005
        // then takes mana from 0 to 40.
        Equip(gm, 7004, Side.LEFT);
        left.Use();
        left.Use();
        Assert.Equal(120f, hero.healthPoints);
        Assert.Null(gm.characterSheetManager.GetItemAtSlot(Slot.CONSUMABLE, Side.LEFT));
        Equip(gm, 7005, Side.LEFT);
        left.Use();
        Assert.Equal(40f, hero.manaPoints);

        Equip(gm, 7004, Side.LEFT);
        hero.healthPoints = 0f;
        left.Use();
        Assert.Equal(0f, hero.healthPoints);
        Assert.NotNull(gm.characterSheetManager.GetItemAtSlot(Slot.CONSUMABLE, Side.LEFT));

        // The resurrection item is built in the test. Used from the right button, it must revive
        // the dead left hero with 200 / 3 health; a second one stays unused because no hero is
        // dead any more.
        Equip(gm, Resurrection(), Side.RIGHT);
        right.Use();
        Assert.Equal(hero.maxHealthPoints / 3, hero.healthPoints);
        Equip(gm, Resurrection(), Side.RIGHT);
        right.Use();
        Assert.NotNull(gm.characterSheetManager.GetItemAtSlot(Slot.CONSUMABLE, Side.RIGHT));
    }

    [Fact]
    public void BuffsLastTheirTimeOnceEachAndElixirsGivePointsAndResetTimers()
    {
        GameManager gm = Load();
        ConsumableButton left = Button("left");
        Stat hero = gm.leftPlayerManager.stat;

        Equip(gm, 7006, Side.LEFT);
        left.Use();
        // A second 7006, used while the first is still running, is not consumed; 100 xp granted
        // during the buff must land the hero between 200 and 239.
        Equip(gm, 7006, Side.LEFT);
        left.Use();
        Assert.NotNull(gm.characterSheetManager.GetItemAtSlot(Slot.CONSUMABLE, Side.LEFT));
        gm.giveXpToPlayers(100);
        Assert.InRange(hero.xp, 200, 239);
        Engine.Step(601f);
        Assert.False(ConsumableBuffManager.instance.IsDoubleXpActive());
        left.Use();
        Assert.True(ConsumableBuffManager.instance.IsDoubleXpActive());
        Equip(gm, 7008, Side.LEFT);
        left.Use();
        Assert.True(ConsumableBuffManager.instance.IsHastePotionActive());

        int points = hero.unusedAbilityPoints;
        // Items 50000 and 50001 each add one ability point, and after 50001 the hero must have no
        // learned abilities.
        Equip(gm, 50000, Side.LEFT);
        left.Use();
        Assert.Equal(points + 1, hero.unusedAbilityPoints);
        Equip(gm, 50001, Side.LEFT);
        left.Use();
        Assert.Empty(hero.learnedAbilities);
        Assert.Equal(points + 2, hero.unusedAbilityPoints);

        DailyDungeon dungeon = gm.dailyDungeonManager.dailyDungeons[0];
        // The dungeon is marked as entered just now, and item 50002 must move the last attempt
        // back far enough that minutesBetweenEnter has already passed.
        dungeon.lastAttemptDateTime = DateTime.Now;
        Equip(gm, 50002, Side.LEFT);
        left.Use();
        Assert.True(dungeon.lastAttemptDateTime.AddMinutes(dungeon.minutesBetweenEnter) < DateTime.Now);
    }

    private static Item Resurrection()
    {
        return new Item { id = 7999, name = "Resurrection", itemType = Item.ItemType.CONSUMABLE, specialAbility = Item.SpecialAbility.RESURRECT };
    }

    private static GameManager Load()
    {
        return World.Load("level1", () =>
        {
            foreach (string side in new[] { "left", "right" })
            {
                GameObject button = World.Child(GameObject.Find("Canvas"), "ConsumableButton" + side);
                World.Child(button, "SkillImage", typeof(Image));
                button.AddComponent<ConsumableButton>().playerPosition = side;
            }
        });
    }

    private static ConsumableButton Button(string side)
    {
        return GameObject.Find("ConsumableButton" + side).GetComponent<ConsumableButton>();
    }

    private static void Equip(GameManager gm, int id, Side side)
    {
        Equip(gm, gm.itemManager.GetItemById(id), side);
    }

    private static void Equip(GameManager gm, Item item, Side side)
    {
        gm.characterSheetManager.AddItemAtSlot(Slot.CONSUMABLE, item, side);
        gm.characterSheetManager.UpdateSheet();
    }
}
