/*
 * Exercises combat on levels built by World.Load: melee attacks from the left hero's second attack
 * button, enemy skills fired by sending PerformSkill, xp and level-ups, the enemy info panel, boss
 * health and game over with respawn. Engine.Step and Engine.Run advance time between actions, and
 * chat output is read back through World.Chat.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using Xunit;

public class CombatTests : GameTest
{
    [Fact]
    public void AMeleeAttackHurtsTheClosestEnemyWhoseDeathLeavesADropXpAndAKill()
    {
        GameManager gm = World.Load();
        AttackButton slot = GameObject.Find("AttackButtonSlot2Left").GetComponent<AttackButton>();
        slot.SetSkill();
        GoblinWarrior goblin = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 3f), 100f);
        Engine.Step();

        slot.Attack();
        // With no weapon, the attack only posts a chat line and leaves the slot off cooldown.
        Assert.Contains("Dynamic/No weapon equipped!", World.Chat());
        Assert.False(slot.isOnCooldown());

        World.Equip(gm, CharacterSheetManager.PlayerPosition.LEFT);
        slot.Attack();
        // Damage is the drop from the goblin's 100 starting health and must lie between 10.5 and
        // 14.6.
        Assert.InRange(100f - goblin.healthPoints, 10.5f, 14.6f);
        Assert.True(slot.isOnCooldown());

        for (int i = 0; i < 10; i++)
        {
            Engine.SendMessage(goblin.gameObject, "PerformSkill");
        }
        Assert.True(gm.leftPlayerManager.stat.healthPoints + gm.rightPlayerManager.stat.healthPoints < 400f);

        // A CriticalHitChance of 100, a drop chance of 100 and only 10 health make the next hit a
        // certain critical kill, so the drop, the chat line, the kill count, the xp and the right
        // hero's level can all be checked after one attack.
        gm.leftPlayerManager.activeStatusEffects.Add(new CriticalHitChance { damageAmountPercentage = 100f });
        goblin.disableDrop = false;
        goblin.dropPercentage = 100;
        goblin.healthPoints = 10f;
        // The wait lets the slot's cooldown from the earlier hit pass, so this attack is actually
        // made.
        Engine.Run(2.3f);
        slot.Attack();
        Assert.True(goblin.isDead);
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<Drop>().Single().items);
        Assert.Contains("Critical hit!", World.Chat());
        Assert.Equal(1f, gm.leftPlayerManager.stat.killsCount);
        Assert.InRange(gm.leftPlayerManager.stat.xp, 40, 71);
        Assert.Equal(2, gm.rightPlayerManager.stat.level);

        gm.leftPlayerManager.activeStatusEffects.Add(new Blind());
        for (int i = 0; i < 6; i++)
        {
            slot.SetSkill();
            slot.Attack();
        }
        Assert.Contains("Dynamic/X missed", World.Chat());
    }

    [Fact]
    public void XpRaisesOneLevelAtATimeWithPointsAndFullHealthButNotForTheDead()
    {
        GameManager gm = World.Load();
        Stat left = gm.leftPlayerManager.stat, right = gm.rightPlayerManager.stat;
        // The left hero starts hurt and the right one dead, so the test can see a level-up restore
        // full health and skip the dead hero.
        left.healthPoints = 20f;
        right.healthPoints = 0f;

        gm.giveXpToPlayers(150);
        Assert.Equal((2, 10, 1), (left.level, left.unusedStatPointsForLevelUp, left.unusedAbilityPoints));
        Assert.InRange(left.xp, 150, 179);
        Assert.Equal(left.maxHealthPoints, left.healthPoints);
        Assert.True(gm.leftPlayerManager.levelUpImage.enabled);
        Assert.Equal((1, 0), (right.level, right.xp));

        gm.giveXpToPlayers(1);
        Assert.Equal((3, 2), (left.level, left.unusedAbilityPoints));

        left.level = 38;
        int xp = left.xp;
        gm.giveXpToPlayers(1000);
        Assert.Equal((38, xp), (left.level, left.xp));
    }

    [Fact]
    public void ClickingAnEnemyShowsItsNameResistancesAndHealthUntilItDies()
    {
        GameManager gm = World.Load();
        GoblinWarrior goblin = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 12f), 100f);
        // A second goblin, six units to the side, shows that the bar follows only the clicked
        // enemy.
        GoblinWarrior other = World.Enemy<GoblinWarrior>(new Vector3(6f, 0f, 12f), 100f);
        GameObject panel = gm.enemyInfoPanel;
        Image hpBar = panel.transform.Find("EnemyHpBarBg").Find("EnemyHpBar").GetComponent<Image>();

        Engine.SendMessage(goblin.gameObject, "OnMouseDown");
        Assert.True(panel.activeSelf);
        Assert.Equal("Enemy/Goblin Warrior", panel.transform.Find("EnemyName").GetComponent<Text>().text);
        Assert.Contains("Dynamic/Earth:50%", panel.transform.Find("AdditionalInfo").GetComponent<Text>().text);
        Assert.Equal(1f, hpBar.fillAmount);

        goblin.Hurt(25f, null, false);
        // Losing 25 of 100 health gives a fill of 0.75, and hurting the other goblin must leave it
        // there.
        Assert.Equal(0.75f, hpBar.fillAmount);
        other.Hurt(50f, null, false);
        Assert.Equal(0.75f, hpBar.fillAmount);

        goblin.Hurt(100f, null, false);
        Assert.False(panel.activeSelf);
    }

    [Fact]
    public void ATrainingDummyWithoutDataStartsAndTakesAStatusEffect()
    {
        World.Load();
        TrainingDummy dummy = World.Enemy<TrainingDummy>(new Vector3(0f, 0f, 3f), 100f);
        // Both data fields are cleared, so start-up and adding a status effect must cope with
        // missing data without logging an exception.
        dummy.enemyData = dummy.localEnemyData = null;

        Engine.Step();
        Assert.True(dummy.AddNegativeStatusEffect(new Blind()));
        Assert.DoesNotContain("Exception", log.ToString());
    }

    [Fact]
    public void TheGolemBossesScaleTheirHealthToTheStrongestWeaponOfEitherHero()
    {
        GameManager gm = World.Load();
        World.Equip(gm, CharacterSheetManager.PlayerPosition.LEFT);
        Item sword = gm.itemManager.GetItemById(8000);
        sword.damageMax = 40;
        gm.characterSheetManager.AddItemAtSlot(CharacterSheetManager.SlotId.WEAPON, sword, CharacterSheetManager.PlayerPosition.RIGHT);
        GolemBoss golem = World.Enemy<GolemBoss>(new Vector3(0f, 0f, 30f), 100f);
        GolemBossWater water = World.Enemy<GolemBossWater>(new Vector3(6f, 0f, 30f), 100f);

        Engine.Step();
        Assert.Equal(2000f, golem.localEnemyData.baseHp);
        Assert.Equal(2400f, water.localEnemyData.baseHp);
    }

    [Fact]
    public void WhenBothHeroesFallTheGameEndsAndRespawningAtTheBlacksmithCostsXpAndGold()
    {
        // The setup callback adds a respawn point at (12, 0, 18), turned 90 degrees about y; at
        // the end the party is expected there, facing east.
        GameManager gm = World.Load("level1", () =>
        {
            var start = new GameObject("LevelStartPointForRespawn");
            start.transform.position = new Vector3(12f, 0f, 18f);
            start.transform.rotation = Quaternion.Euler(0f, 90f, 0f);
        });
        gm.leftPlayerManager.stat.level = 3;
        gm.leftPlayerManager.stat.xp = 160;
        gm.inventoryManager.inventory.goldAmount = 1000;
        GoblinWarrior goblin = World.Enemy<GoblinWarrior>(new Vector3(0f, 0f, 3f), 100f);
        // A base damage of 1000 lets each goblin skill knock heroes down fast. The loop stops at
        // game over or after 30 skills, and after every skill it checks that game over holds
        // exactly when both heroes are dead.
        goblin.localEnemyData.baseDamage = 1000f;

        for (int i = 0; i < 30 && !gm.isGameOver; i++)
        {
            Engine.SendMessage(goblin.gameObject, "PerformSkill");
            Assert.Equal(gm.leftPlayerManager.IsDead() && gm.rightPlayerManager.IsDead(), gm.isGameOver);
        }
        Assert.True(gm.isGameOver);
        Engine.Run(1.5f);
        Assert.True(GameObject.Find("GameOverPanel").activeSelf);

        gm.RespawnAtBlacksmith();
        Engine.Run(0.5f);
        Assert.False(gm.isGameOver);
        Assert.Null(GameObject.Find("GameOverPanel"));
        Assert.Equal(gm.leftPlayerManager.stat.maxHealthPoints, gm.leftPlayerManager.stat.healthPoints);
        Assert.Equal(gm.rightPlayerManager.stat.maxManaPoints, gm.rightPlayerManager.stat.manaPoints);
        // Respawning at level 3 with 160 xp and 1000 gold leaves 150 xp and 950 gold, so the cost
        // here is 10 xp and 50 gold.
        Assert.Equal((150, 950), (gm.leftPlayerManager.stat.xp, gm.inventoryManager.inventory.goldAmount));
        Assert.Equal((12f, 18f), (gm.playerPrefab.transform.position.x, gm.playerPrefab.transform.position.z));
        Assert.Equal(Facing.EAST, gm.playerPrefab.GetComponent<GridMovement>().GetFacing());
    }
}
