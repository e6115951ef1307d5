/*
 * Tests two cheat paths on a level built by World.Load: a left hero given a special name, and the
 * static PMT.hack1 and PMT.hack2 switches. Each case does the same action with the cheat off and
 * then on and compares the results. The engine is stepped between moves so that movement, triggers
 * and cooldowns take effect before each assertion.
 */
using UnityEngine;
using Xunit;

public class CheatTests : GameTest
{
    [Fact]
    public void AHeroNamedGodModeHero0000KeepsThePartyUnhurtAndWalksThroughWalls()
    {
        GameManager gm = World.Load();
        // A wall three units ahead stops the first forward move, so the party stays at z = 0;
        // after the rename, the same move must end at z = 6.
        new GameObject("Wall", typeof(BoxCollider)) { tag = "wall" }.transform.position = new Vector3(0, 0, 3);
        GridMovement party = gm.playerPrefab.GetComponent<GridMovement>();
        Stat left = gm.leftPlayerManager.stat, right = gm.rightPlayerManager.stat;

        gm.DamageAllPlayer(5);
        party.ButtonForward();
        Engine.Run(1f);
        Assert.True(left.healthPoints < left.maxHealthPoints && right.healthPoints < right.maxHealthPoints);
        Assert.Equal(0f, party.transform.position.z, 3);

        left.name = "GodModeHero0000";
        float hurt = right.healthPoints;
        gm.DamageAllPlayer(5);
        party.ButtonForward();
        Engine.Run(1f);
        Assert.Equal(hurt, right.healthPoints);
        Assert.Equal(6f, party.transform.position.z, 3);
    }

    [Fact]
    public void TheTesterSwitchesMakeSpikeTrapsHarmlessAndMeleeHitsAThousandTimesHarder()
    {
        GameManager gm = World.Load();
        gm.playerPrefab.AddComponent<BoxCollider>();
        var spikes = new GameObject("Spikes", typeof(AudioSource), typeof(BoxCollider), typeof(DeathTrap)) { tag = "spikeTrap" };
        spikes.GetComponent<BoxCollider>().isTrigger = true;
        spikes.transform.position = new Vector3(0, 0, 12);
        Stat hero = gm.leftPlayerManager.stat;
        try
        {
            PMT.hack1 = true;
            StepOnto(gm, spikes.transform.position);
            Assert.Equal(hero.maxHealthPoints, hero.healthPoints);
            PMT.hack1 = false;
            StepOnto(gm, spikes.transform.position);
            Assert.True(hero.healthPoints < hero.maxHealthPoints);

            gm.characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.WEAPON, gm.itemManager.GetItemById(8000), CharacterSheetManager.PlayerPosition.LEFT);
            BaseEnemy goblin = World.Enemy<GoblinWarrior>(new Vector3(0, 0, 3), 1e6f);
            Engine.Step();
            AttackButton slot = GameObject.Find("AttackButtonSlot2Left").GetComponent<AttackButton>();
            slot.SetSkill();
            slot.Attack();
            // Damage is read as the drop from the goblin's 1e6 starting health; the hacked hit,
            // made after 2.5 s of engine time, must be more than 200 times the plain one.
            float plain = 1e6f - goblin.healthPoints;
            Engine.Run(2.5f);
            PMT.hack2 = true;
            slot.Attack();
            float hacked = 1e6f - goblin.healthPoints - plain;
            Assert.InRange(plain, 1f, 60f);
            Assert.True(hacked > 200 * plain);
        }
        finally
        {
            // The switches are static, so they are cleared here even when an assertion fails, and
            // they can't carry over into other tests.
            PMT.hack1 = PMT.hack2 = false;
        }
    }

    /// <summary>
    /// Puts the party at the trap for one engine step and back at the origin for another, so each
    /// call is one separate visit.
    /// </summary>
    private static void StepOnto(GameManager gm, Vector3 position)
    {
        gm.playerPrefab.transform.position = position;
        Engine.Step();
        gm.playerPrefab.transform.position = Vector3.zero;
        Engine.Step();
    }
}
