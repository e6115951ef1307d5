/*
 * Follows a Bleeding effect from an enemy's skill onto a hero, through its damage ticks, a save
 * and load that must restore its strength, remaining time and owner, to its end, when the damage
 * stops and the icon is removed.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StatusEffectTests : GameTest
{
    [Fact]
    public void AnEnemysBleedTicksOnAHeroComesBackFromASaveAndEnds()
    {
        GameManager gm = World.Load();
        GoblinWarrior goblin = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 3f), 100f);
        // Sending PerformSkill to the goblin makes it cast this effect on the party.
        goblin.statusEffectsToCast.Add("Bleeding");

        Engine.SendMessage(goblin.gameObject, "PerformSkill");
        // Which hero is hit is not fixed, so the test takes the one holding one effect and reads
        // the matching icon bar.
        BasePlayerManager hero = new BasePlayerManager[] { gm.leftPlayerManager, gm.rightPlayerManager }.Single(h => h.activeStatusEffects.Count == 1);
        Transform icons = hero == gm.leftPlayerManager
            ? GuiManager.instance.leftPlayerStatusEffectsContainerTransform
            : GuiManager.instance.rightPlayerStatusEffectsContainerTransform;
        BaseStatusEffect bleed = hero.activeStatusEffects[0];
        Assert.Equal(("Bleeding", 2f), (bleed.className, bleed.damageAmountPercentage));
        Assert.Equal(1, icons.childCount);

        Engine.Run(3f);
        // From 200 health, three seconds of bleeding must have taken between 4 and 12.
        Assert.InRange(hero.stat.healthPoints, 200f - 3 * 4f, 200f - 2 * 2f);

        SaveManager.Save(gm);
        // Clearing the list before loading proves the restored effect comes from the save.
        hero.activeStatusEffects.Clear();
        SaveManager.Load();
        // The loaded data are applied over two frames before the effect is read back.
        Engine.Step();
        Engine.Step();
        BaseStatusEffect loaded = hero.activeStatusEffects.Single();
        Assert.IsType<Bleeding>(loaded);
        Assert.Equal(2f, loaded.damageAmountPercentage);
        // The restored effect keeps 6.8 to 7 of its time and is bound to the same hero, so it goes
        // on ticking on him.
        Assert.InRange(loaded.remainingTime, 6.8f, 7f);
        Assert.Same(hero, loaded.basePlayerManager);

        float health = hero.stat.healthPoints;
        Engine.Run(2f);
        Assert.True(hero.stat.healthPoints < health);
        Engine.Run(6f);
        Assert.Empty(hero.activeStatusEffects);
        // Once it ends, the list and the icon bar are both empty and two more seconds cost no
        // health.
        Assert.Equal(0, icons.childCount);
        health = hero.stat.healthPoints;
        Engine.Run(2f);
        Assert.Equal(health, hero.stat.healthPoints);
    }
}
