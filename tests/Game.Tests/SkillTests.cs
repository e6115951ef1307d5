/*
 * Tests skills on the left hero's action bar: mana costs, cast delays, area and single-target
 * hits, buffs, dispel, silence, cooldowns, and learning and dragging a skill in the ability panel.
 * SkillBar.Put equips a weapon, writes a skill id into a numbered slot of gm.leftPlayerSkillSlots
 * and has that slot's AttackButton read it with SetSkill; Attack then uses it as a click would.
 * Expected damage is written as the formula of base values and factors, so a wrong result shows
 * which part changed. Engine.Run advances game time in seconds, and waits are chosen just past a
 * cast or a duration.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Side = CharacterSheetManager.PlayerPosition;

public class SkillTests : GameTest
{
    [Fact]
    public void AFireballFliesAfterItsCastAndBurnsTheEnemiesAroundWhereItLands()
    {
        GameManager gm = World.Load();
        AttackButton slot = SkillBar.Put(gm, 3, 7);
        GoblinWarrior target = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 9f), 100f);
        GoblinWarrior beside = World.Enemy<GoblinWarrior>(new Vector3(3f, 0f, 9f), 100f);
        GoblinWarrior far = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 20f), 100f);

        slot.Attack();
        // Mana falls by 40 from 72.8 at the click, while damage waits: two seconds later the
        // target is still untouched.
        Assert.Equal(72.8f - 40f, gm.leftPlayerManager.stat.manaPoints, 2);
        Engine.Run(2f);
        Assert.Equal(100f, target.healthPoints);
        Engine.Run(2.5f);
        // 4 × 2.3 + 52 × 0.05 = 9.2 + 2.6 = 11.8, taken by the target and by the goblin 3 units to
        // its side, but not by the one 11 units beyond it.
        float burn = 4 * 2.3f + 52 * 0.05f;
        Assert.Equal(100f - burn, target.healthPoints, 2);
        Assert.Equal(100f - burn, beside.healthPoints, 2);
        Assert.Equal(100f, far.healthPoints);
    }

    [Fact]
    public void AWhirlwindHitsEveryEnemyInReach()
    {
        GameManager gm = World.Load();
        AttackButton slot = SkillBar.Put(gm, 3, 12);
        GoblinWarrior left = World.Enemy<GoblinWarrior>(new Vector3(-2f, 0f, 3f), 100f);
        GoblinWarrior right = World.Enemy<GoblinWarrior>(new Vector3(2f, 0f, 3f), 100f);
        GoblinWarrior far = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 12f), 100f);
        // One frame lets the new enemies start before the swing looks for them.
        Engine.Step();

        slot.Attack();
        // 8 × 1.3 + 82 × 0.06 = 10.4 + 4.92 = 15.32, dealt at the click with no time run, to both
        // goblins 2 units aside and to neither one 12 units ahead; mana falls by 5.
        float spin = 8 * 1.3f + 82 * 0.06f;
        Assert.Equal(100f - spin, left.healthPoints, 2);
        Assert.Equal(100f - spin, right.healthPoints, 2);
        Assert.Equal(100f, far.healthPoints);
        Assert.Equal(72.8f - 5f, gm.leftPlayerManager.stat.manaPoints, 2);
    }

    [Fact]
    public void ResurrectRaisesTheDeadHeroWhoseManaThenRegeneratesAtOneRate()
    {
        GameManager gm = World.Load();
        AttackButton slot = SkillBar.Put(gm, 3, 14);
        BasePlayerManager right = gm.rightPlayerManager;
        // A hit far above any health kills the right hero; three seconds let the death settle
        // before the cast.
        right.Hurt(10000f);
        Engine.Run(3f);

        slot.Attack();
        Engine.Run(5.1f);
        // The raised hero returns with a third of his maximum health, and the caster's own health
        // is left full.
        Assert.Equal(right.stat.maxHealthPoints / 3, right.stat.healthPoints);
        Assert.Equal(gm.leftPlayerManager.stat.maxHealthPoints, gm.leftPlayerManager.stat.healthPoints);

        float mana = right.stat.manaPoints;
        Engine.Run(15f);
        float tick = right.GetManaRegenPerSecond();
        // Fifteen seconds must yield between four and six times the per-second regeneration, a
        // band loose enough for tick timing at its edges but which fails when mana stops or
        // doubles.
        Assert.InRange(right.stat.manaPoints - mana, 4 * tick, 6 * tick);
    }

    [Fact]
    public void UnholyMightStrengthensTheCastersBlowsUntilItEnds()
    {
        GameManager gm = World.Load();
        AttackButton might = SkillBar.Put(gm, 3, 11);
        // Skill 1 in slot 2 is the blow that the buff from skill 11 in slot 3 must strengthen.
        AttackButton melee = SkillBar.Put(gm, 2, 1);
        GoblinWarrior goblin = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 3f), 100f);
        Engine.Step();

        might.Attack();
        melee.Attack();
        // One buffed blow must lie between 10.56 × 1.5 + 0.49 = 16.33 and 13.56 × 1.5 + 0.51 =
        // 20.85.
        Assert.InRange(100f - goblin.healthPoints, 10.56f * 1.5f + 0.49f, 13.56f * 1.5f + 0.51f);
        Engine.Run(15.1f);
        // After 15.1 s the buff has run out and left no effect on the caster.
        Assert.Empty(gm.leftPlayerManager.activeStatusEffects);
    }

    [Fact]
    public void SilenceLandsOnTheClosestEnemyAfterItsCast()
    {
        GameManager gm = World.Load();
        AttackButton slot = SkillBar.Put(gm, 3, 19);
        GoblinWarrior goblin = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 3f), 100f);
        // The goblin's silence resistance is set to -1 so that the outcome does not rest on its
        // resistance.
        goblin.localEnemyData.statusResistSilence = -1f;
        Engine.Step();

        slot.Attack();
        // Nothing lands at the click; the silence arrives after the 1.1 s cast and wears off
        // within the next 25 s.
        Assert.False(goblin.IsSilenced());
        Engine.Run(1.1f);
        Assert.True(goblin.IsSilenced());
        Engine.Run(25f);
        Assert.False(goblin.IsSilenced());
    }

    [Fact]
    public void DispelRemovesAsManyCursesAsItsLevelAndKeepsTheBuffs()
    {
        GameManager gm = World.Load();
        AttackButton slot = SkillBar.Put(gm, 3, 18);
        BasePlayerManager left = gm.leftPlayerManager;
        // Level 2 lets the dispel take two curses: of Weak, Curse and Blind, the first two go and
        // Blind stays, while the buff Haste is kept.
        left.stat.learnedAbilities[18] = 2;
        foreach (BaseStatusEffect effect in new BaseStatusEffect[] { new Weak(), new Haste(), new Curse(), new Blind() })
        {
            // Each effect is bound to the hero and added to his list, since the dispel works on
            // that list.
            effect.SetToPlayer(left);
            left.activeStatusEffects.Add(effect);
        }

        slot.Attack();
        // A frame lets the icon bar refresh; its children must match the two effects that remain.
        Engine.Step();
        Assert.Equal(new[] { "Haste", "Blind" }, left.activeStatusEffects.Select(e => e.className));
        Assert.Equal(2, GuiManager.instance.leftPlayerStatusEffectsContainerTransform.childCount);
    }

    [Fact]
    public void ASkillNeedsManaNoCooldownAndNoSilence()
    {
        GameManager gm = World.Load();
        AttackButton heal = SkillBar.Put(gm, 3, 2);
        Stat stat = gm.leftPlayerManager.stat;
        // 10 mana is below the heal's cost, so the cast is refused in the chat and no cooldown
        // starts.
        stat.manaPoints = 10f;

        heal.Attack();
        Assert.Contains("Dynamic/Not enough mana!", World.Chat());
        Assert.False(heal.isOnCooldown());

        stat.manaPoints = 70f;
        var silence = new Silence();
        silence.SetToPlayer(gm.leftPlayerManager);
        gm.leftPlayerManager.activeStatusEffects.Add(silence);
        heal.Attack();
        Assert.Contains("Dynamic/You are silenced!", World.Chat());
        Assert.False(heal.isOnCooldown());

        gm.leftPlayerManager.activeStatusEffects.Clear();
        // The first attack casts and starts the cooldown, the second is refused by it, so mana
        // falls once, from 70 to 50.
        heal.Attack();
        heal.Attack();
        Assert.True(heal.isOnCooldown());
        Assert.Equal(50f, stat.manaPoints);
    }

    [Fact]
    public void AnInstantSkillRunWithoutItsManaDoesNothing()
    {
        GameManager gm = World.Load();
        Skill haste = gm.skillManager.GetSkillById(21);
        Stat stat = gm.leftPlayerManager.stat;
        stat.manaPoints = 10f;

        // Run skips the button; with 10 mana haste leaves mana and effects untouched, with 30 it
        // costs 23, leaving 7, and adds one effect lasting 20 s.
        haste.Run("left");
        Assert.Equal(10f, stat.manaPoints);
        Assert.Empty(gm.leftPlayerManager.activeStatusEffects);

        stat.manaPoints = 30f;
        haste.Run("left");
        Assert.Equal(7f, stat.manaPoints, 2);
        Assert.Equal(20f, Assert.Single(gm.leftPlayerManager.activeStatusEffects).remainingTime);
    }

    [Fact]
    public void MakeThemBleedHitsForItsLevelShareAndSparesTheBleedWhenTheWeaponLeavesMidCast()
    {
        GameManager gm = World.Load();
        AttackButton first = SkillBar.Put(gm, 3, 10);
        // The same skill in two slots, so the second cast is not refused by the first slot's
        // cooldown.
        AttackButton second = SkillBar.Put(gm, 4, 10);
        GoblinWarrior goblin = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 3f), 100f);
        // A bleeding resistance of 100 keeps any bleed out of the health checked below, so only
        // the hit counts: 8 × 0.9 + 82 × 0.06 = 7.2 + 4.92 = 12.12.
        goblin.localEnemyData.statusResistBleeding = 100f;
        Engine.Step();

        first.Attack();
        Engine.Run(1.1f);
        Assert.Equal(100f - (8 * 0.9f + 82 * 0.06f), goblin.healthPoints, 2);

        second.Attack();
        // The weapon is taken off while the second cast is under way; the test only requires that
        // finishing the cast logs no exception.
        gm.characterSheetManager.RemoveItemAtSlot(CharacterSheetManager.SlotId.WEAPON, Side.LEFT);
        Engine.Run(1.1f);
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void AbilityPointsLearnAndUpgradeASkillThatThenMovesAlongTheActionBar()
    {
        GameManager gm = World.Load();
        // Skill 9 becomes available to learn, and two points are enough for learning and one
        // upgrade.
        gm.SkillPickedUp(9);
        gm.leftPlayerManager.stat.unusedAbilityPoints = 2;
        gm.OpenAbilitiesPanel();
        GameObject element = SkillBar.AbilityElement(9);
        GameObject button = element.transform.Find("UpgradeButton").gameObject;
        Text buttonText = button.transform.Find("UpgradeButtonText").GetComponent<Text>();
        Assert.Equal("Dynamic/Learn", buttonText.text);

        Click(button);
        Assert.Equal((1, 1), (gm.leftPlayerManager.GetAbilityLevel(9), gm.leftPlayerManager.stat.unusedAbilityPoints));
        Assert.Equal("Dynamic/Upgrade", buttonText.text);
        // The second click spends the last point on level 2; the third is refused and the overlay
        // says why.
        Click(button);
        Click(button);
        Assert.Equal((2, 0), (gm.leftPlayerManager.GetAbilityLevel(9), gm.leftPlayerManager.stat.unusedAbilityPoints));
        Assert.Equal("Dynamic/Not enough ability points", GameObject.Find("OverlayInfoTextWithBgText").GetComponent<TextMeshProUGUI>().text);

        GameObject icon = element.transform.Find("Icon").gameObject;
        // Dropping the icon on slot 3 places the skill there; dropping it on slot 5 moves it,
        // clearing slot 3 and hiding that slot's image in the ability panel.
        SkillBar.Drag(icon, "AttackButtonSlot3Left");
        Assert.Equal(9, gm.leftPlayerSkillSlots[3].id);
        SkillBar.Drag(icon, "AttackButtonSlot5Left");
        Assert.Null(gm.leftPlayerSkillSlots[3]);
        Assert.Equal(9, gm.leftPlayerSkillSlots[5].id);
        Assert.False(GameObject.Find("AbilitySlot3Left").transform.Find("Image").gameObject.activeSelf);

        // A skill on cooldown stays put: the drag to slot 6 leaves it in slot 5 and slot 6 empty.
        GameObject.Find("AttackButtonSlot5Left").GetComponent<AttackButton>().SetCooldown(3f);
        SkillBar.Drag(icon, "AttackButtonSlot6Left");
        Assert.Equal(9, gm.leftPlayerSkillSlots[5].id);
        Assert.Null(gm.leftPlayerSkillSlots[6]);
    }

    private static void Click(GameObject button)
    {
        // Delivers the click that the event system would send on a tap.
        Engine.SendMessage(button, "OnPointerClick", new PointerEventData(EventSystem.current));
    }
}

/// <summary>The left hero's action bar and ability panel, with a weapon in hand.</summary>
public static class SkillBar
{
    /// <summary>
    /// Each call equips weapon 8000 on the left hero again and then fills slot number slot, 1 to 8
    /// as World names them, with the skill, so the button shows and uses it.
    /// </summary>
    public static AttackButton Put(GameManager gm, int slot, int skillId)
    {
        World.Equip(gm, Side.LEFT);
        gm.leftPlayerSkillSlots[slot] = gm.skillManager.GetSkillById(skillId);
        AttackButton button = GameObject.Find("AttackButtonSlot" + slot + "Left").GetComponent<AttackButton>();
        button.SetSkill();
        return button;
    }

    /// <summary>The ability panel's element of a skill, as the panel built it from its prefab.</summary>
    public static GameObject AbilityElement(int skillId)
    {
        // Looks through the panel's elements by the skill id each icon holds; returns null when
        // none matches, as before the panel is first opened.
        foreach (Transform element in GameObject.Find("AbilityPanelAbilities").transform)
        {
            if (element.Find("Icon").GetComponent<SkillDraggable>().GetSkillId() == skillId)
            {
                return element.gameObject;
            }
        }
        return null;
    }

    public static void Drag(GameObject icon, string slot)
    {
        // One PointerEventData goes through begin, drop and end in that order, as a real drag
        // does; the drop target is found by its name.
        var pointer = new PointerEventData(EventSystem.current);
        Engine.SendMessage(icon, "OnBeginDrag", pointer);
        Engine.SendMessage(GameObject.Find(slot), "OnDrop", pointer);
        Engine.SendMessage(icon, "OnEndDrag", pointer);
    }
}
