/*
 * Defines each concrete enemy type as a BaseEnemy subclass whose SetUp override fills inherited
 * fields. These are per-element resistances, a display name looked up through I2 Localization, a
 * race, extra drop entries keyed by item id, and a status-effect chance with the effect names
 * listed for it. A resistance a type leaves unassigned keeps whatever value BaseEnemy gives it.
 * The three bosses also override the hooks named for 75, 50 and 25 percent health to spawn enemies
 * from GameObject lists. The demon and golem bosses remember those spawns in activatedEnemies so
 * Health0Event can kill the survivors, and both receive a DunGen key whose name they store as a
 * number in proceduralKeyId.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

public class GolemObsidian : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 40;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        // GetTranslation runs once inside SetUp, so fancyName keeps the text for whichever
        // language is active at that moment.
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Obsidian Golem");
        raceType = RaceType.GOLEM;
        // additionalDropsPercentage is one value for the enemy, while each Add pairs an item id
        // with its own number; here 10004 gets 20 and 10005 gets 100, the reverse of GolemWater.
        additionalDropsPercentage = 30;
        additionalDrops.Add(10004, 20);
        additionalDrops.Add(10005, 100);
        // EnemyProjectile tests this chance against a roll of 1 to 100, so for projectile hits a
        // value of 30 lets rolls 1 to 30 through to PerformSkill.
        statusEffectChance = 30;
        statusEffectsToCast.Add("Bleeding");
        statusEffectsToCast.Add("Blind");
    }
}

public class GolemWater : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 40;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        // Uses the same translation key as ProceduralGolemBoss, so both appear with one name.
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Golem");
        raceType = RaceType.GOLEM;
        additionalDropsPercentage = 30;
        additionalDrops.Add(10004, 100);
        additionalDrops.Add(10005, 20);
        statusEffectChance = 40;
        statusEffectsToCast.Add("Silence");
        statusEffectsToCast.Add("Weak");
    }
}

/// <summary>
/// Only three resistances are assigned here; earth, water, race, drops and status effects keep the
/// values BaseEnemy starts them with.
/// </summary>
public class Mutant : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 50;
        resistanceFire = 5;
        resistanceChaos = 10;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Eternal Howler");
    }
}

/// <summary>
/// OgreWarrior, OgreWarriorAxe and OgreWarriorHeavy all use additionalDropsPercentage 25 with item
/// 30004 at 100, differing in resistances and, for the axe variant only, a 20 chance of Bleeding.
/// </summary>
public class OgreWarrior : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 21;
        resistanceFire = 100;
        resistanceChaos = 90;
        fancyName =  I2.Loc.LocalizationManager.GetTranslation("Enemy/Ogre Brute");
        additionalDropsPercentage = 25;
        additionalDrops.Add(30004, 100);
    }
}

public class OgreWarriorAxe : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 20;
        resistanceFire = 15;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Heavy Ogre");
        additionalDropsPercentage = 25;
        additionalDrops.Add(30004, 100);
        statusEffectChance = 20;
        statusEffectsToCast.Add("Bleeding");
    }
}

public class OgreWarriorHeavy : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 32;
        resistanceFire = 20;
        resistanceChaos = 10;
        // This class displays the Ogre Warrior text, while OgreWarrior itself displays Ogre Brute.
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Ogre Warrior");
        additionalDropsPercentage = 25;
        additionalDrops.Add(30004, 100);
    }
}

/// <summary>
/// Receives a DunGen key through IKeySpawnable, casts from four status effects, drops nothing, and
/// in its health hooks lowers its own damage and brings in extra enemies.
/// </summary>
public class ProceduralDemonBoss : BaseEnemy, DunGen.IKeySpawnable
{
    public void SpawnKey(DunGen.Key key, DunGen.KeyManager manager)
    {
        // key.Name must be integer text: a name of "12" stores 12, while non-numeric text makes
        // Convert.ToInt32 throw FormatException.
        proceduralKeyId = System.Convert.ToInt32(key.Name);
    }

    public override void SetUp()
    {
        resistancePhysical = 28;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Demon");
        raceType = RaceType.DEMON;
        // disableDrop is set and no additionalDrops are added, unlike ProceduralGolemBoss, which
        // otherwise shares this structure.
        disableDrop = true;
        statusEffectChance = 30;
        statusEffectsToCast.Add("Bleeding");
        statusEffectsToCast.Add("Blind");
        statusEffectsToCast.Add("Weak");
        statusEffectsToCast.Add("Silence");
    }

    public override void HalfHealthEvent()
    {
        // Scales the current values, so with baseDamage 50 and attackRate 2 the boss goes on with
        // 30 and 1.4; calling the hook again would scale them again.
        localEnemyData.baseDamage *= 0.6f;
        localEnemyData.attackRate *= 0.7f;
        ActivateHealthEventEnemies(activateEnemiesOnHealth50);
    }

    public override void Health75Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth75);
    }

    public override void Health25Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth25);
    }

    /// <summary>
    /// Minions already marked isDead are skipped so Die is not called on them twice; enemies from
    /// hooks that never fired were never added and are left untouched.
    /// </summary>
    public override void Health0Event()
    {
        // Force death for all minions after demon boss has died
        
        foreach (BaseEnemy activatedEnemy in activatedEnemies)
        {
            if (!activatedEnemy.isDead)
                activatedEnemy.Die();
        }
    }

    /// <summary>
    /// Every GameObject in pool must carry a BaseEnemy component, or GetComponent returns null and
    /// the Spawn call throws; each one spawns at its own current position and is added to
    /// activatedEnemies for Health0Event.
    /// </summary>
    private void ActivateHealthEventEnemies(List<GameObject> pool)
    {
        if (pool.Count > 0)
        {
            foreach (var spawnEnemy in pool)
            {
                var script = spawnEnemy.GetComponent<BaseEnemy>();
                script.Spawn(spawnEnemy.transform.position);
                activatedEnemies.Add(script);
            }
        }
    }
}

/// <summary>
/// Same flow as ProceduralDemonBoss, covering the key id, threshold spawns and forced minion
/// deaths, but with golem stats, a 10 status chance and drops enabled.
/// </summary>
public class ProceduralGolemBoss : BaseEnemy, DunGen.IKeySpawnable
{
    public void SpawnKey(DunGen.Key key, DunGen.KeyManager manager)
    {
        proceduralKeyId = System.Convert.ToInt32(key.Name);
    }

    public override void SetUp()
    {
        resistancePhysical = 30;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Golem");
        raceType = RaceType.GOLEM;
        additionalDropsPercentage = 100;
        additionalDrops.Add(10004, 50);
        additionalDrops.Add(10005, 50);
        statusEffectChance = 10;
        statusEffectsToCast.Add("Bleeding");
        statusEffectsToCast.Add("Blind");
        statusEffectsToCast.Add("Weak");
        statusEffectsToCast.Add("Silence");
    }

    public override void HalfHealthEvent()
    {
        // Same 0.6 damage and 0.7 attack-rate scaling as the demon boss, applied to localEnemyData
        // before the 50 pool is spawned.
        localEnemyData.baseDamage *= 0.6f;
        localEnemyData.attackRate *= 0.7f;
        ActivateHealthEventEnemies(activateEnemiesOnHealth50);
    }

    public override void Health75Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth75);
    }

    public override void Health25Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth25);
    }
    
    public override void Health0Event()
    {
        // Force death for all minions after golem boss has died
        
        foreach (BaseEnemy activatedEnemy in activatedEnemies)
        {
            if (!activatedEnemy.isDead)
                activatedEnemy.Die();
        }
    }

    private void ActivateHealthEventEnemies(List<GameObject> pool)
    {
        if (pool.Count > 0)
        {
            foreach (var spawnEnemy in pool)
            {
                var script = spawnEnemy.GetComponent<BaseEnemy>();
                script.Spawn(spawnEnemy.transform.position);
                activatedEnemies.Add(script);
            }
        }
    }
}

/// <summary>
/// Same resistance numbers as OgreWarrior, plus the SKELTON race and item 10003 at an 18 extra-drop
/// setting.
/// </summary>
public class Skeleton : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 21;
        resistanceFire = 100;
        resistanceChaos = 90;
        fancyName =  I2.Loc.LocalizationManager.GetTranslation("Enemy/Skeleton Warrior");
        raceType = RaceType.SKELTON;
        additionalDropsPercentage = 18;
        additionalDrops.Add(10003, 100);
    }
}

/// <summary>
/// The three skeleton mages share the MAGIC attack type and the same range settings; only this one
/// has status effects, with five names and a bleed percentage of 2.
/// </summary>
public class SkeletonDebuffMage : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 25;
        resistanceFire = 50;
        resistanceChaos = 30;
        attackType = AttackType.MAGIC;
        // Both stopping-distance fields get 15, so the original copy starts equal to the working
        // value.
        agentStoppingDistanceForRangedAttack = 15;
        originalAgentStoppingDistanceForRangedAttack = 15;
        startAggressiveDistance = 20f;
        endAggressiveDistance = 25f;
        attackableFromDistance = 6.5f;
        // A chance of 50 passes EnemyProjectile's 1 to 100 roll on rolls 1 to 50, half of all
        // rolls.
        statusEffectChance = 50f;
        statusEffectBleedDamageAmountPercentage = 2f;
        statusEffectsToCast.Add("Bleeding");
        statusEffectsToCast.Add("Blind");
        statusEffectsToCast.Add("Silence");
        statusEffectsToCast.Add("Weak");
        statusEffectsToCast.Add("Curse");
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Skeleton Debuff Mage");
        raceType = RaceType.SKELTON;
        additionalDropsPercentage = 30;
        additionalDrops.Add(10003, 100);
    }
}

public class SkeletonFireMage : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 31;
        resistanceFire = 30;
        resistanceChaos = 20;
        attackType = AttackType.MAGIC;
        agentStoppingDistanceForRangedAttack = 15;
        originalAgentStoppingDistanceForRangedAttack = 15;
        startAggressiveDistance = 20f;
        endAggressiveDistance = 25f;
        attackableFromDistance = 6.5f;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Skeleton Fire Mage");
        raceType = RaceType.SKELTON;
        additionalDropsPercentage = 30;
        additionalDrops.Add(10003, 100);
    }
}

/// <summary>
/// Identical to SkeletonFireMage apart from the translation key.
/// </summary>
public class SkeletonFrostMage : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 31;
        resistanceFire = 30;
        resistanceChaos = 20;
        attackType = AttackType.MAGIC;
        agentStoppingDistanceForRangedAttack = 15;
        originalAgentStoppingDistanceForRangedAttack = 15;
        startAggressiveDistance = 20f;
        endAggressiveDistance = 25f;
        attackableFromDistance = 6.5f;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Skeleton Frost Mage");
        raceType = RaceType.SKELTON;
        additionalDropsPercentage = 30;
        additionalDrops.Add(10003, 100);
    }
}

public class Spider : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 25;
        resistanceFire = 0;
        resistanceChaos = 40;
        fancyName =  I2.Loc.LocalizationManager.GetTranslation("Enemy/Spider");
        raceType = RaceType.SPIDER;
        additionalDropsPercentage = 30;
        additionalDrops.Add(10002, 100);
    }
}

/// <summary>
/// Differs from Spider by a lower extra-drop setting, 20 against 30, and a 10 chance of Bleeding
/// with bleed percentage 3.
/// </summary>
public class Spider2 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 25;
        resistanceFire = 0;
        resistanceChaos = 40;
        fancyName =  I2.Loc.LocalizationManager.GetTranslation("Enemy/Spider");
        raceType = RaceType.SPIDER;
        additionalDropsPercentage = 20;
        additionalDrops.Add(10002, 100);
        statusEffectChance = 10f;
        statusEffectBleedDamageAmountPercentage = 3f;
        statusEffectsToCast.Add("Bleeding");
    }
}

/// <summary>
/// Unlike the procedural bosses, it raises its damage and health at half health. Its 75 and 25
/// hooks spawn enemies without recording them, and nothing here kills them when it dies.
/// </summary>
public class SpiderBoss : BaseEnemy
{
    /// <summary>
    /// Particle effect object found by name in SetUp and played during the half-health scale-up.
    /// </summary>
    private GameObject effect01;
    
    public override void SetUp()
    {
        // GameObject.Find only finds an active object named Effect01, so one with a ParticleSystem
        // must exist when SetUp runs for HalfHealthEvent to work.
        effect01 = GameObject.Find("Effect01");
        resistancePhysical = 25;
        resistanceFire = 0;
        resistanceChaos = 40;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Spider");
        raceType = RaceType.SPIDER;
        // dropPercentage is set only by this class among these types, at 100.
        dropPercentage = 100;
        additionalDropsPercentage = 75;
        additionalDrops.Add(10002, 100);
    }

    public override void HalfHealthEvent()
    {
        gameManager.audioManager.EnemyHurt(bossScaleUpClips);
        effect01.GetComponent<ParticleSystem>().Play();
        // baseHp is scaled before SetMaxHealth and the info panel refresh so both see the new
        // value; baseHp 500 becomes 800 and baseDamage 20 becomes 36.
        localEnemyData.baseDamage *= 1.8f;
        localEnemyData.attackRate *= 2f;
        localEnemyData.baseHp *= 1.6f;
        SetMaxHealth();
        gameManager.UpdateEnemyInfoPanel(this);
        
        // DOScale tweens the uniform local scale to 1.9 over 2 seconds, and the particle effect
        // stops only when that tween completes.
        transform.DOScale(1.9f, 2f).OnComplete(() =>
        {
            effect01.GetComponent<ParticleSystem>().Stop();
        });
    }
    
    public override void Health75Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth75);
    }

    public override void Health25Event()
    {
        ActivateHealthEventEnemies(activateEnemiesOnHealth25);
    }

    /// <summary>
    /// Works like the other bosses' version, but spawned enemies are not added to activatedEnemies.
    /// </summary>
    private void ActivateHealthEventEnemies(List<GameObject> pool)
    {
        if (pool.Count > 0)
        {
            foreach (var spawnEnemy in pool)
            {
                var script = spawnEnemy.GetComponent<BaseEnemy>();
                script.Spawn(spawnEnemy.transform.position);
            }
        }
    }
}

/// <summary>
/// TRAINING_DUMMY is the attack type EnemyCollisionCheck skips, so the dummy never changes
/// GridMovement's direction counters; its startAggressiveDistance is 0.
/// </summary>
public class TrainingDummy : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 10;
        resistanceFire = 10;
        resistanceChaos = 10;
        fancyName =  I2.Loc.LocalizationManager.GetTranslation("Enemy/Training Dummy");
        attackType = AttackType.TRAINING_DUMMY;
        startAggressiveDistance = 0f;
    }
}

/// <summary>
/// Troll2 and Troll4 differ only in translation key: every resistance 0, TROLL race and item 10007
/// at a 20 extra-drop setting.
/// </summary>
public class Troll2 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 0;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Green Troll");
        raceType = RaceType.TROLL;
        additionalDropsPercentage = 20;
        additionalDrops.Add(10007, 100);
    }
}

public class Troll4 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 0;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Scream Troll");
        raceType = RaceType.TROLL;
        additionalDropsPercentage = 20;
        additionalDrops.Add(10007, 100);
    }
}

/// <summary>
/// The three wraiths share the WRAITH race and item 10009 at 10; this one lists only Poisoned, at a
/// 12 chance with poison percentage 1.
/// </summary>
public class Wraith1 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 23;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Wraith cleric");
        raceType = RaceType.WRAITH;
        additionalDropsPercentage = 10;
        additionalDrops.Add(10009, 100);
        statusEffectPoisionDamageAmountPercentage = 1f;
        statusEffectChance = 12;
        statusEffectsToCast.Add("Poisoned");
    }
}

public class Wraith2 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 25;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Blue Death");
        raceType = RaceType.WRAITH;
        additionalDropsPercentage = 10;
        additionalDrops.Add(10009, 100);
        statusEffectChance = 20f;
        statusEffectBleedDamageAmountPercentage = 2f;
        statusEffectsToCast.Add("Bleeding");
    }
}

/// <summary>
/// Lists four effects at a 30 chance and sets no poison or bleed percentage.
/// </summary>
public class Wraith3 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 20;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 0;
        resistanceWater = 0;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Wraith");
        raceType = RaceType.WRAITH;
        additionalDropsPercentage = 10;
        additionalDrops.Add(10009, 100);
        statusEffectChance = 30f;
        statusEffectsToCast.Add("Blind");
        statusEffectsToCast.Add("Silence");
        statusEffectsToCast.Add("Weak");
        statusEffectsToCast.Add("Curse");
    }
}

/// <summary>
/// Both zombies take 50 earth and water resistance and drop item 10008 at 15; this one lists
/// Poisoned at a 50 chance.
/// </summary>
public class Zombie1 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 0;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 50;
        resistanceWater = 50;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Infected zombie");
        raceType = RaceType.ZOMBIE;
        additionalDropsPercentage = 15;
        additionalDrops.Add(10008, 100);
        statusEffectPoisionDamageAmountPercentage = 1f;
        statusEffectChance = 50f;
        statusEffectsToCast.Add("Poisoned");
    }
}

/// <summary>
/// Lists Blind, Weak and Silence at a 50 chance, with no poison percentage.
/// </summary>
public class Zombie2 : BaseEnemy
{
    public override void SetUp()
    {
        resistancePhysical = 0;
        resistanceFire = 0;
        resistanceChaos = 0;
        resistanceEarth = 50;
        resistanceWater = 50;
        fancyName = I2.Loc.LocalizationManager.GetTranslation("Enemy/Zombie");
        raceType = RaceType.ZOMBIE;
        additionalDropsPercentage = 15;
        additionalDrops.Add(10008, 100);
        statusEffectChance = 50f;
        statusEffectsToCast.Add("Blind");
        statusEffectsToCast.Add("Weak");
        statusEffectsToCast.Add("Silence");
    }
}
