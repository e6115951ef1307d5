/*
 * Runs one enemy in the scene, from setup through combat to death and loot. Awake finds the game
 * manager and player and copies the enemy data. It then lets the subclass's SetUp fix the attack
 * type, and Start lowers drop chances by level gap and starts patrolling. Each frame, Update ticks
 * status effects and tracks attack range. It switches between peaceful and aggressive by distance
 * and line of sight, steers the NavMeshAgent, and starts the Attack coroutine, which sets
 * animation triggers. Hurt applies resistance and curse, fires the boss health events and calls
 * Die, which plays animations, activates further enemies and builds the drop. The flags
 * isAggressive, isAttacking and isDead are shared by all these paths and gate one another.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using DG.Tweening;
using UnityEngine.Analytics;
using Firebase.Crashlytics;

/// <summary>
/// Abstract base for every enemy type. A subclass must implement SetUp, which Awake calls before it
/// reads attackType, so SetUp is where the attack type, resistances and additional drops get set.
/// Optional hooks are SetupAfterStart and the four health events.
/// </summary>
public abstract class BaseEnemy : MonoBehaviour
{
    public enum AttackType { MELEE, MAGIC, RANGED, TRAINING_DUMMY }
    public enum RaceType { SKELTON, SPIDER, OGRE, GOBLIN, TROLL, GOLEM, ZOMBIE, WRAITH, ENT, DEMON };

    /// <summary>
    /// Shared data asset. Awake clones it into localEnemyData, and every stat read in this class
    /// (hp, xp, damage, attack rate, drop level, status resists) goes through the clone.
    /// </summary>
    public EnemyData enemyData;
    /// <summary>
    /// Per-instance data that the enemy actually uses. It stays null when enemyData is unset, and
    /// several methods treat that null as the training dummy case. SetForDailyDungeon and
    /// SetupAfterSpawn replace it outright.
    /// </summary>
    public EnemyData localEnemyData;

    /// <summary>
    /// Item id of a key that is always added to the drop when non-zero, even when disableDrop is
    /// set or the random drop rolls fail.
    /// </summary>
    public int proceduralKeyId = 0;

    /// <summary>
    /// Objects to bring in through Spawn when this enemy dies. Only entries that carry a BaseEnemy
    /// component are spawned.
    /// </summary>
    public List<GameObject> activateEnemiesOnDie = new List<GameObject>();
    public List<BaseEnemy> activatedEnemies = new List<BaseEnemy>();

    public List<GameObject> activateEnemiesOnHealth75 = new List<GameObject>();
    public List<GameObject> activateEnemiesOnHealth50 = new List<GameObject>();
    public List<GameObject> activateEnemiesOnHealth25 = new List<GameObject>();

    public Transform[] patrolPoints;
    /// <summary>
    /// Index into patrolPoints of the next point GotoNextPoint will send the agent to.
    /// </summary>
    private int destPatrolPoint = 0;
    /// <summary>
    /// Stopping distance used by melee enemies while chasing; SetToAggressive and
    /// SetStoppingDistanceToMax apply it.
    /// </summary>
    public float agentStoppingDistance = 3;
    /// <summary>
    /// Stopping distance used by MAGIC enemies while chasing, so they halt further away than melee
    /// ones.
    /// </summary>
    public float agentStoppingDistanceForRangedAttack = 10;

    protected bool isRangedAgentSearchingForPlayer = false;
    protected float originalAgentStoppingDistanceForRangedAttack = 10;

    /// <summary>
    /// Distance within which a peaceful enemy with a clear line of sight turns aggressive. It is
    /// also the maximum length of the line-of-sight raycasts.
    /// </summary>
    public float startAggressiveDistance = 15f;
    /// <summary>
    /// Distance at or beyond which an aggressive enemy gives up. Because it is larger than
    /// startAggressiveDistance, an enemy between the two keeps whatever state it already has. Hurt
    /// raises it to 50 and SetForDailyDungeon to 60.
    /// </summary>
    public float endAggressiveDistance = 25f;
    /// <summary>
    /// Within this distance Update adds the enemy to the game manager's attack-range list; beyond
    /// it, the enemy is removed.
    /// </summary>
    protected float attackableFromDistance = 5f;

    public NavMeshAgent navMeshAgent;
    public Transform target;
    /// <summary>
    /// Child of the player named "TargetForAgent", used as the chase destination and look-at point.
    /// </summary>
    private Transform targetForAgent;
    private Animator animator;

    protected bool isAggressive = false;
    /// <summary>
    /// Set when the enemy has turned to face the player on arrival, so the look-at tween runs once
    /// per arrival. It is cleared whenever the enemy walks again.
    /// </summary>
    protected bool isFacingPlayer = false;
    /// <summary>
    /// True while the Attack coroutine is running. It keeps Update from starting a second attack
    /// and from running the search or peaceful logic mid-attack.
    /// </summary>
    protected bool isAttacking = false;

    protected GameObject projectileGO;
    protected EnemyProjectile enemyProjectile;

    /// <summary>
    /// Defaults to melee. SetUp in a subclass may change it before Awake branches on it.
    /// </summary>
    protected AttackType attackType = AttackType.MELEE;
    public RaceType raceType = RaceType.SKELTON;

    protected bool isPatroling = false;
    protected GameManager gameManager;
    protected ItemManager itemManager;
    /// <summary>
    /// Weighted picker filled at drop time from additionalDrops and the race's common table. An
    /// entry's weight divided by the total weight is its chance of being the chosen item.
    /// </summary>
    protected Weighted_Randomizer.IWeightedRandomizer<int> additionalDropsRandomizer = new Weighted_Randomizer.DynamicWeightedRandomizer<int>();
    /// <summary>
    /// Enemy-specific extra drops as item id to weight. The additional drop roll only happens when
    /// this holds at least one entry.
    /// </summary>
    protected Dictionary<int, int> additionalDrops = new Dictionary<int, int>();

    /// <summary>
    /// Builds the weight table of extra drops shared by a race. Races fall into three weight
    /// groups. GOLEM, WRAITH and SPIDER also get one extra entry chosen by a 0..100 roll. ENT and
    /// DEMON match no block and get an empty table. The keys in each block differ from those of the
    /// last block, so Add never meets a duplicate.
    /// </summary>
    protected Dictionary<int, int> GetCommonAdditionalDrops()
    {
        Dictionary<int, int> commonAdditionalDrops = new Dictionary<int, int>();

        // Within a block, the chance of an id is its weight over the block's total. For example,
        // weight 5 against the other weights shows up five times as often as weight 1.
        if (raceType == RaceType.SKELTON || raceType == RaceType.OGRE || raceType == RaceType.ZOMBIE)
        {
            //Comon //Uncommon
            commonAdditionalDrops.Add(30001, 5);
            commonAdditionalDrops.Add(30002, 4);
            commonAdditionalDrops.Add(30003, 2);
            commonAdditionalDrops.Add(30005, 2);
            commonAdditionalDrops.Add(30006, 2);
            commonAdditionalDrops.Add(30007, 2);
            commonAdditionalDrops.Add(30008, 3);
            commonAdditionalDrops.Add(30009, 4);
            commonAdditionalDrops.Add(30011, 4);
            commonAdditionalDrops.Add(30010, 1);
            commonAdditionalDrops.Add(30015, 3);
            commonAdditionalDrops.Add(30016, 2);
            commonAdditionalDrops.Add(30017, 3);
            commonAdditionalDrops.Add(30018, 3);
            commonAdditionalDrops.Add(30019, 4);
            commonAdditionalDrops.Add(30021, 3);
            commonAdditionalDrops.Add(30022, 3);
            commonAdditionalDrops.Add(30023, 2);
            commonAdditionalDrops.Add(30024, 2);
            commonAdditionalDrops.Add(30026, 2);
            commonAdditionalDrops.Add(30027, 2);
            commonAdditionalDrops.Add(30028, 2);
            //Rare
            commonAdditionalDrops.Add(30012, 1);
            commonAdditionalDrops.Add(30013, 1);
            commonAdditionalDrops.Add(30014, 1);
            commonAdditionalDrops.Add(30030, 2);
            //Potion
            commonAdditionalDrops.Add(60000, 5);
            commonAdditionalDrops.Add(60001, 3);
            commonAdditionalDrops.Add(60002, 2);
            commonAdditionalDrops.Add(60005, 3);
            commonAdditionalDrops.Add(60006, 2);
            commonAdditionalDrops.Add(60007, 1);
            commonAdditionalDrops.Add(60010, 3);
            commonAdditionalDrops.Add(60011, 2);
            commonAdditionalDrops.Add(60012, 1);
        }
        if (raceType == RaceType.TROLL || raceType == RaceType.SPIDER)
        {
            // Comon //Uncommon
            commonAdditionalDrops.Add(30001, 2);
            commonAdditionalDrops.Add(30002, 1);
            commonAdditionalDrops.Add(30003, 4);
            commonAdditionalDrops.Add(30005, 4);
            commonAdditionalDrops.Add(30006, 1);
            commonAdditionalDrops.Add(30007, 1);
            commonAdditionalDrops.Add(30008, 3);
            commonAdditionalDrops.Add(30009, 4);
            commonAdditionalDrops.Add(30011, 5);
            commonAdditionalDrops.Add(30010, 4);
            commonAdditionalDrops.Add(30015, 1);
            commonAdditionalDrops.Add(30016, 1);
            commonAdditionalDrops.Add(30017, 2);
            commonAdditionalDrops.Add(30018, 5);
            commonAdditionalDrops.Add(30019, 2);
            commonAdditionalDrops.Add(30021, 5);
            commonAdditionalDrops.Add(30022, 6);
            commonAdditionalDrops.Add(30023, 1);
            commonAdditionalDrops.Add(30024, 4);
            commonAdditionalDrops.Add(30026, 1);
            commonAdditionalDrops.Add(30027, 4);
            commonAdditionalDrops.Add(30028, 1);
            //Rare
            commonAdditionalDrops.Add(30012, 2);
            commonAdditionalDrops.Add(30013, 1);
            commonAdditionalDrops.Add(30014, 1);
            commonAdditionalDrops.Add(30030, 5);
            //Potion
            commonAdditionalDrops.Add(60000, 3);
            commonAdditionalDrops.Add(60001, 2);
            commonAdditionalDrops.Add(60002, 1);
            commonAdditionalDrops.Add(60005, 5);
            commonAdditionalDrops.Add(60006, 5);
            commonAdditionalDrops.Add(60007, 4);
            commonAdditionalDrops.Add(60010, 3);
            commonAdditionalDrops.Add(60011, 2);
            commonAdditionalDrops.Add(60012, 1);
        }
        if (raceType == RaceType.GOBLIN || raceType == RaceType.GOLEM || raceType == RaceType.WRAITH)
        {
            ///Comon //Uncommon
            commonAdditionalDrops.Add(30001, 1);
            commonAdditionalDrops.Add(30002, 6);
            commonAdditionalDrops.Add(30003, 1);
            commonAdditionalDrops.Add(30005, 1);
            commonAdditionalDrops.Add(30006, 1);
            commonAdditionalDrops.Add(30007, 3);
            commonAdditionalDrops.Add(30008, 1);
            commonAdditionalDrops.Add(30009, 6);
            commonAdditionalDrops.Add(30011, 4);
            commonAdditionalDrops.Add(30010, 2);
            commonAdditionalDrops.Add(30015, 4);
            commonAdditionalDrops.Add(30016, 3);
            commonAdditionalDrops.Add(30017, 1);
            commonAdditionalDrops.Add(30018, 5);
            commonAdditionalDrops.Add(30019, 1);
            commonAdditionalDrops.Add(30021, 3);
            commonAdditionalDrops.Add(30022, 3);
            commonAdditionalDrops.Add(30023, 2);
            commonAdditionalDrops.Add(30024, 2);
            commonAdditionalDrops.Add(30026, 1);
            commonAdditionalDrops.Add(30027, 5);
            commonAdditionalDrops.Add(30028, 1);
            //Rare
            commonAdditionalDrops.Add(30012, 1);
            commonAdditionalDrops.Add(30013, 3);
            commonAdditionalDrops.Add(30014, 1);
            commonAdditionalDrops.Add(30030, 5);
            //Potion
            commonAdditionalDrops.Add(60000, 3);
            commonAdditionalDrops.Add(60001, 2);
            commonAdditionalDrops.Add(60002, 2);
            commonAdditionalDrops.Add(60005, 3);
            commonAdditionalDrops.Add(60006, 3);
            commonAdditionalDrops.Add(60007, 2);
            commonAdditionalDrops.Add(60010, 5);
            commonAdditionalDrops.Add(60011, 5);
            commonAdditionalDrops.Add(60012, 4);
        }
        // These races are also in an earlier block. The ids added here are not used in any earlier
        // block, so the two sets of Adds do not collide.
        if (raceType == RaceType.GOLEM || raceType == RaceType.WRAITH || raceType == RaceType.SPIDER)
        {
            // Rolls 0..100 inclusive. 81..100 (20 of 101 rolls) adds 50040; the other 81 rolls add
            // 50041.
            if (Random.Range(0, 101) > 80)
            {
                //Legendary
                commonAdditionalDrops.Add(50040, 1);
            }
            else
            {
                //Mythical
                commonAdditionalDrops.Add(50041, 1);
            }
        }

        return commonAdditionalDrops;
    }

    /// <summary>
    /// Set by Die. Hurt, Heal, Update's movement logic, PerformSkill, PerformAttack and Attack all
    /// stop early once it is true.
    /// </summary>
    public bool isDead = false;

    /// <summary>
    /// Current health. SetMaxHealth sets it together with maxHealthPoints, and Hurt and Heal change
    /// it afterwards.
    /// </summary>
    public float healthPoints = 100;
    public float maxHealthPoints = 100;
    /// <summary>
    /// Resistances are percentages. A positive value is listed under "Resist" and a negative one
    /// under "Weak" in GetResistancesText. Hurt subtracts only the physical and fire values, and
    /// only when they are positive.
    /// </summary>
    protected float resistancePhysical = 0;
    protected float resistanceFire = 0;
    protected float resistanceWater = 0;
    protected float resistanceEarth = 0;
    protected float resistanceAir = 0;
    protected float resistanceChaos = 0;
    /// <summary>
    /// The enemy's capsule collider. Die moves its center far below the body.
    /// </summary>
    protected CapsuleCollider skeletonCollider;
    
    /// <summary>
    /// Display name in chat lines and damage logs, taken from the GameObject name in Awake.
    /// </summary>
    public string fancyName = "";

    private bool dissolve = false;
    private float sliceAmount = 0f;
    private float dissolveSpeed = 0.4f;

    public AudioClip[] attackClips;
    public AudioClip[] skillClips;
    public AudioClip[] hurtClips;
    public AudioClip[] dieClips;
    public AudioClip[] bossScaleUpClips;

    /// <summary>
    /// Bosses skip the level-gap drop penalty in Start, cannot die before their half-health event,
    /// and fire the 75, 50 and 25 percent events.
    /// </summary>
    public bool isBoss = false;
    /// <summary>
    /// Each trigger flag fires its event at most once, and Hurt sets the flag before calling the
    /// event.
    /// </summary>
    public bool isHalfHealthEventTriggered = false;
    public bool is75HealthEventTriggered = false;
    public bool is25HealthEventTriggered = false;

    /// <summary>
    /// When set, the random item drop asks the item manager for forcedDropRarity instead of a
    /// random rarity.
    /// </summary>
    public bool forceDropRarity = false;
    public Item.Rarity forcedDropRarity = Item.Rarity.LEGENDARY;
    public bool disableDrop = false;
    
    public abstract void SetUp();

    /// <summary>
    /// Percent chances tested against a 0..100 roll with &lt;=, so 65 succeeds on 66 of 101 rolls
    /// and 60 on 61. Start may scale both down once.
    /// </summary>
    public int additionalDropsPercentage = 65;
    public int dropPercentage = 60;

    /// <summary>
    /// Caches components and scene objects, then sets up stats. SetMaxHealth must follow the data
    /// clone, and the MAGIC projectile lookup must follow SetUp because SetUp decides attackType.
    /// The GameManager and PlayerPrefab objects must exist by name when an enemy wakes, or the Find
    /// calls fail.
    /// </summary>
    public void Awake()
    {
        if (enemyData != null)
        {
            // Unity's Instantiate on a ScriptableObject makes a new copy, so changes to this
            // enemy's data do not touch the shared asset or other enemies.
            localEnemyData = Instantiate(enemyData) as EnemyData;
        }

        navMeshAgent = GetComponent<NavMeshAgent>();
        animator = GetComponent<Animator>();
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        target = GameObject.Find("PlayerPrefab").gameObject.transform;
        // The agent chases this child rather than the player transform; see the note in Update.
        targetForAgent = target.Find("TargetForAgent");
        skeletonCollider = GetComponent<CapsuleCollider>();

        fancyName = transform.name;

        SetMaxHealth();
        SetUp();

        if (attackType == AttackType.MAGIC)
        {
            // MAGIC enemies need a child named "Projectile" with an EnemyProjectile. The
            // projectile gets a back-reference to this enemy.
            projectileGO = transform.Find("Projectile").gameObject;
            enemyProjectile = projectileGO.GetComponent<EnemyProjectile>();
            enemyProjectile.enemy = this;
        }
    }

    private Coroutine attackCoroutine;

    /**
     * Used for the Daily Dungeon to upscale the enemies
     */
    public void SetForDailyDungeon()
    {
        localEnemyData = GameManager.instance.dailyDungeonManager.GetStartedDungeonEnemyData();

        if (raceType == RaceType.SPIDER)
        {
            statusEffectChance = 60f;
            statusEffectBleedDamageAmountPercentage = 2f;
            statusEffectsToCast.Add("Bleeding");
        }

        SetMaxHealth();

        endAggressiveDistance = 60f;
    }

    /**
     * Used for spawnable enemies
     * */
    public void SetupAfterSpawn(EnemyData _enemyData)
    {
        localEnemyData = _enemyData;

        SetMaxHealth();
    }

    public virtual void SetupAfterStart()
    {

    }

    public AttackType GetAttackType()
    {
        return attackType;
    }

    /// <summary>
    /// Only skeletons and spiders have translated names. Any other race returns its enum name, so
    /// OGRE returns "OGRE".
    /// </summary>
    public static string GetRaceTypeText(RaceType _raceType)
    {
        if (_raceType == RaceType.SKELTON)
        {
            return I2.Loc.LocalizationManager.GetTranslation("Enemy/Skeletons");
        }
        else if(_raceType == RaceType.SPIDER)
        {
            return I2.Loc.LocalizationManager.GetTranslation("Enemy/Spiders");
        }
        else
        {
            return _raceType.ToString();
        }
    }

    /// <summary>
    /// Builds two lines, "Resist:" with every positive resistance and "Weak:" with every negative
    /// one, each as name:value%. A line with no entries gets "None", and a zero value appears in
    /// neither line. Example: fire 20 and water -10 gives "Resist: Fire:20%" then "Weak:
    /// Water:-10%".
    /// </summary>
    public string GetResistancesText()
    {
        string resistanceText = I2.Loc.LocalizationManager.GetTranslation("Dynamic/Resist") + ":";

        if (resistancePhysical > 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Physical")
                + ":" + resistancePhysical + "%";
        }
        if (resistanceFire > 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Fire")
                + ":" + resistanceFire + "%";
        }
        if (resistanceWater > 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Water")
                + ":" + resistanceWater + "%";
        }
        if (resistanceEarth > 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Earth")
                + ":" + resistanceEarth + "%";
        }
        if (resistanceAir > 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Air")
                + ":" + resistanceAir + "%";
        }
        if (resistanceChaos > 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Chaos")
                + ":" + resistanceChaos + "%";
        }
        if (resistancePhysical <= 0 && resistanceFire <= 0 && resistanceWater <= 0 && resistanceEarth <= 0 && resistanceAir <= 0 && resistanceChaos <= 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/None");
        }
        
        resistanceText += "\n" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Weak") + ":";

        if (resistancePhysical < 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Physical")
                + ":" + resistancePhysical + "%";
        }
        if (resistanceFire < 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Fire")
                + ":" + resistanceFire + "%";
        }
        if (resistanceWater < 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Water")
                + ":" + resistanceWater + "%";
        }
        if (resistanceEarth < 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Earth")
                + ":" + resistanceEarth + "%";
        }
        if (resistanceAir < 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Air")
                + ":" + resistanceAir + "%";
        }
        if (resistanceChaos < 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Chaos")
                + ":" + resistanceChaos + "%";
        }
        if (resistancePhysical >= 0 && resistanceFire >= 0 && resistanceWater >= 0 && resistanceEarth >= 0 && resistanceAir >= 0 && resistanceChaos >= 0)
        {
            resistanceText += " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/None");
        }
        return resistanceText;
    }

    /// <summary>
    /// Unity calls this when the enemy's collider is clicked. The click is ignored when it lands on
    /// UI, so UI panels drawn over an enemy do not open its info.
    /// </summary>
    void OnMouseDown()
    {
        if (gameManager.IsPointerOverUIObject())
        {
            return;
        }
        DamageTextManager.instance.HideDamageText();
        gameManager.ShowEnemyInfoPanel(this);
    }

    /// <summary>
    /// Random.Range(0, 100) yields 0..99: 80% to hit normally, 40% when blinded.
    /// </summary>
    public bool IsHit()
    {
        int randomNumber = Random.Range(0, 100);

        if(randomNumber < GetChanceToHit())
        {
            return true;
        }

        return false;
    }

    public float GetChanceToHit()
    {
        if (IsBlinded())
        {
            return 40;
        }
        else
        {
            return 80;
        }
    }

    /// <summary>
    /// Rolls xp within 20% either side of baseXp and truncates toward zero. Example: baseXp 50
    /// gives 40..60, with 59.7 becoming 59.
    /// </summary>
    private int GetGivesXp()
    {
        return (int)Random.Range(localEnemyData.baseXp - localEnemyData.baseXp * 0.2f, localEnemyData.baseXp + localEnemyData.baseXp * 0.2f);
    }

    /// <summary>
    /// Rolls health within 20% either side of baseHp and starts at full. Example: baseHp 100 gives
    /// 80..120 for both values. It does nothing without data, so a dummy keeps the 100 defaults.
    /// </summary>
    protected void SetMaxHealth()
    {
        if (localEnemyData == null)
        {
            return; //for training dummy
        }

        maxHealthPoints = healthPoints = Random.Range(localEnemyData.baseHp - localEnemyData.baseHp * 0.2f, localEnemyData.baseHp + localEnemyData.baseHp * 0.2f);
    }

    /// <summary>
    /// Runs after every Awake, so gameManager is set and itemManager can be read from it. Enemies
    /// with patrol points start walking at once with braking and stopping distance off, so they
    /// pass through points without slowing.
    /// </summary>
    public void Start()
    {
        itemManager = gameManager.itemManager;

        if (patrolPoints.Length > 0)
        {
            navMeshAgent.autoBraking = false;
            navMeshAgent.stoppingDistance = 0;
            isPatroling = true;
            animator.SetBool("Walk", true);
            GotoNextPoint();
        }

        // Lowers drop chances for enemies well below the player's level, with the widest gap
        // checked first. Example: enemy level 9 against player 20 (9 + 10 < 20) gives
        // dropPercentage 60 → 12 and additional 65 → 13. Bosses and an enemy without data (the
        // training dummy) keep their full chances.
        if (!isBoss && localEnemyData != null) {
            //Enemy with more than 10 level above the player level has minimum drop
            if (localEnemyData.level + 10 < GameManager.instance.leftPlayerManager.stat.level)
            {
                // Example of the 0.2 factor: 60 becomes 12 and 65 becomes 13, because the cast
                // truncates.
                this.dropPercentage = (int) ((float) this.dropPercentage * 0.2f);
                this.additionalDropsPercentage = (int) ((float) this.additionalDropsPercentage * 0.2f);
            }
            //Enemy with more than 7 level above the player level has smaller drop chance
            else if (localEnemyData.level + 7 < GameManager.instance.leftPlayerManager.stat.level)
            {
                // Example of the 0.4 factor: 60 becomes 24 and 65 becomes 26.
                this.dropPercentage = (int) ((float) this.dropPercentage * 0.4f);
                this.additionalDropsPercentage = (int) ((float) this.additionalDropsPercentage * 0.4f);
            }
            //Enemy with more than 5 level above the player level has half drop chance
            else if (localEnemyData.level + 5 < GameManager.instance.leftPlayerManager.stat.level)
            {
                // Example of the 0.5 factor: 60 becomes 30 and 65 becomes 32, since 32.5 is
                // truncated.
                this.dropPercentage = (int) ((float) this.dropPercentage * 0.5f);
                this.additionalDropsPercentage = (int) ((float) this.additionalDropsPercentage * 0.5f);
            }
        }
        
        

        SetupAfterStart();
    }

    /// <summary>
    /// Sends the agent to the current point and advances the index with wraparound. With three
    /// points it visits 0, 1, 2 and then 0 again. Update calls it again when the agent is within
    /// 0.5 of the point.
    /// </summary>
    private void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (patrolPoints.Length == 0)
        {
            return;
        }

        // Set the agent to go to the currently selected destination.
        navMeshAgent.destination = patrolPoints[destPatrolPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPatrolPoint = (destPatrolPoint + 1) % patrolPoints.Length;

        if (destPatrolPoint >= patrolPoints.Length)
        {
            destPatrolPoint = 0;
        }
    }

    /// <summary>
    /// Adds to health and refreshes the info panel; a dead enemy ignores it.
    /// </summary>
    public void Heal(float healAmount)
    {
        if (isDead)
        {
            return;
        }

        this.healthPoints += healAmount;

        gameManager.UpdateEnemyInfoPanel(this);
    }

    /// <summary>
    /// Applies a hit in a fixed order: resistance, curse, health loss, chat log, info panel,
    /// floating text, boss floor, player stats, then either death or aggression, hurt feedback and
    /// boss events. damage is the raw amount and dealtDamage is the amount after resistance and
    /// curse. The player stat records the raw damage. A null skill skips resistance and player
    /// stats.
    /// </summary>
    public void Hurt(float damage, Skill skill, bool showInfoPanel = true, bool isCritical = false, bool isHurtAnimationNeeded = true)
    {
        if (isDead)
        {
            return;
        }

        float resistedDamage = 0;
        float dealtDamage = damage;

        if (skill != null)
        {
            // Example: damage 50 with physical resistance 20 gives resistedDamage 10 and
            // dealtDamage 40.
            if (skill.damageType == Skill.DamageType.PHYSICAL && resistancePhysical > 0)
            {
                resistedDamage = damage * (resistancePhysical / 100);
                dealtDamage = damage - resistedDamage;
            }
            if (skill.damageType == Skill.DamageType.FIRE && resistanceFire > 0)
            {
                resistedDamage = damage * (resistanceFire / 100);
                dealtDamage = damage - resistedDamage;
            }
        }

        if (IsCursed())
        {
            // The curse applies after resistance. Continuing the example, 40 becomes 48.
            float takeCurseMoreDamage = dealtDamage * 0.2f; // 20% more damage
            dealtDamage += takeCurseMoreDamage;
        }

        // A training dummy never loses health, but it still logs and shows the damage it would
        // have taken.
        if (attackType != AttackType.TRAINING_DUMMY)
        {
            this.healthPoints -= dealtDamage;
        }

        string logText = "";

        if (isCritical)
        {
            logText = "<color=#00FFF2><size=+5>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Critical hit!") + "</size></color> ";
        }

        logText += string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/x took y damage z resisted"), fancyName, dealtDamage.ToString("0.0"), resistedDamage.ToString("0.0"));


        gameManager.AddChatLine(logText);

        if (showInfoPanel)
        {
            gameManager.ShowEnemyInfoPanel(this);
        }
        else
        {
            gameManager.UpdateEnemyInfoPanel(this);
        }

        // The floating number only appears above the enemy currently shown in the info panel.
        // showInfoPanel true has just made this enemy that enemy.
        if (gameManager.enemyForInfoPanel == this)
        {
            string floatingText = "";
            if (isCritical)
            {
                floatingText = "<color=#00FFF2><size=+5>" + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Critical hit!") + "</size></color>\n";
            }
            floatingText += dealtDamage.ToString("0.0") + " (" + resistedDamage.ToString("0.0") + " " + I2.Loc.LocalizationManager.GetTranslation("Dynamic/Resisted") + ")";
            DamageTextManager.instance.ShowDamageText(floatingText, transform);
        }

        //To prevent boss dies before the 50% health event triggers
        if (isBoss)
        {
            // Keeps a boss at 1 health until its half-health event has run. The check further down
            // then sees 1 <= max/2 and fires that event in the same call, and a later hit can kill
            // it.
            if (!isHalfHealthEventTriggered && healthPoints <= 0)
            {
                healthPoints = 1;
            }
        }

        if (skill != null) {
            skill.playerStat.DamageDealt(damage);
        }

        // On death, Die runs before xp is given, and the method returns before any aggression,
        // animation or boss event logic.
        if (healthPoints <= 0)
        {
            if (skill != null)
            {
                skill.playerStat.EnemyKilled();
            }

            Die();
            gameManager.giveXpToPlayers(GetGivesXp());
            return;
        }

        // Being hit wakes a peaceful enemy even without line of sight and stretches its give-up
        // distance to 50, so it chases further than usual.
        if (!isAggressive && attackType != AttackType.TRAINING_DUMMY)
        {
            endAggressiveDistance = 50;

            SetToAggressive();
        }
        
        if (dealtDamage > 0)
        {
            if(isHurtAnimationNeeded) gameManager.audioManager.EnemyHurt(hurtClips);

            if (attackType != AttackType.TRAINING_DUMMY) {

                //Only way to go through this check if the enemy is attacking or is using an attack action
                
                AnimatorStateInfo animStateInfo = animator.GetCurrentAnimatorStateInfo(0);
                // Hits on an enemy that is in an attack state, or moving into one, skip the Hit
                // trigger, so an attack animation is not cut off by the hurt reaction.
                if (animStateInfo.IsTag("attack") || animator.GetAnimatorTransitionInfo(0).IsUserName("attack") ||
                    animator.GetAnimatorTransitionInfo(0).IsName("AnyState -> attack1") ||
                    animator.GetAnimatorTransitionInfo(0).IsName("AnyState -> attack2") ||
                    animator.GetAnimatorTransitionInfo(0).IsName("AnyState -> attack3") ||
                    animator.GetAnimatorTransitionInfo(0).IsName("AnyState -> Skill"))
                {
                    //Yes the enemy is attacking or is in the middle of an attack
                }
                else
                {
                    if (isHurtAnimationNeeded) animator.SetTrigger("Hit");
                }

            }

        }

        // The three checks are independent, so one large hit can fire several in a single call, in
        // the order half, 75, 25. Example: a boss dropping from 100% to 20% fires all three.
        if (isBoss)
        {
            if (!isHalfHealthEventTriggered && healthPoints <= maxHealthPoints / 2)
            {
                isHalfHealthEventTriggered = true;
                HalfHealthEvent();
            }

            if (!is75HealthEventTriggered && healthPoints <= maxHealthPoints * 0.75)
            {
                is75HealthEventTriggered = true;
                Health75Event();
            }

            if (!is25HealthEventTriggered && healthPoints <= maxHealthPoints * 0.25)
            {
                is25HealthEventTriggered = true;
                Health25Event();
            }
        }
    }

    /// <summary>
    /// Hooks for subclasses, empty here. Hurt calls the 75, 50 and 25 percent ones once each for
    /// bosses, and Die calls Health0Event for every enemy.
    /// </summary>
    public virtual void HalfHealthEvent()
    {

    }

    public virtual void Health75Event()
    {

    }

    public virtual void Health25Event()
    {

    }

    public virtual void Health0Event()
    {

    }

    /// <summary>
    /// Clears pending attack, skill and hit triggers and the walk and idle flags so none of them
    /// plays over the death animation. It also stops a running Attack coroutine. Skill is reset
    /// only when the controller has a Skill state.
    /// </summary>
    private void DieSetAnimations()
    {
        animator.ResetTrigger("Attack01");
        animator.ResetTrigger("Attack02");
        animator.ResetTrigger("Attack03");
        if (animator.HasState(0, Animator.StringToHash("Skill")))
        {
            animator.ResetTrigger("Skill");
        }
        animator.ResetTrigger("Hit");

        animator.SetBool("Walk", false);
        animator.SetBool("Idle", false);

        if (attackCoroutine != null)
        {
            StopCoroutine(attackCoroutine);
        }

        animator.SetTrigger("Die01");
    }


    private void DieNotifySideQuest()
    {
        GameManager.instance.sideQuestManager.EnemyKilled(this);
    }

    /// <summary>
    /// Builds the loot list from up to three sources: a random item drop, one weighted extra item,
    /// and the procedural key. It spawns a DropPrefab holding them only when the list is non-empty.
    /// The two chance rolls are independent, so a kill can yield both.
    /// </summary>
    private void DieGenerateDrop()
    {
        List<Item> drops = new List<Item>();

        int _dropPercentage = dropPercentage;
        //Additional drop chance from Charm item
        if (GameManager.instance.leftPlayerManager.GetAdditionalDropChance() != 0)
        {
            // A charm bonus raises the chance by that percentage of itself and caps it at 90.
            // Without a charm the base value is used as is.
            _dropPercentage += (int) (_dropPercentage * (GameManager.instance.leftPlayerManager.GetAdditionalDropChance() / 100));

            if (_dropPercentage > 90)
            {
                _dropPercentage = 90;
            }
        }

        // Crashlytics.Log lines are attached to any later crash report. They mark how far drop
        // generation got.
        Crashlytics.Log("Die DieGenerateDrop 1.0");
        // Roll 0..100 inclusive against the percentage. For example, 60 succeeds on 61 of 101
        // rolls. disableDrop blocks this item drop and the extra drop but not the key.
        if (Random.Range(0, 101) <= _dropPercentage && !disableDrop)
        {
            List<Item> generatedDrops = new List<Item>();

            if (forceDropRarity)
            {
                generatedDrops = GameManager.instance.itemManager.GenerateRandomDropsForLevel(GetDropLevel(), forcedDropRarity);
            }
            else
            {
                generatedDrops = GameManager.instance.itemManager.GenerateRandomDropsForLevel(GetDropLevel());
            }

            foreach (Item generatedItem in generatedDrops)
            {
                drops.Add(generatedItem);
            }
        }

        int _additionalDropsPercentage = additionalDropsPercentage;
        //Additional drop chance from Charm item
        if (GameManager.instance.leftPlayerManager.GetAdditionalDropChance() != 0)
        {
            _additionalDropsPercentage += (int)(_additionalDropsPercentage * (GameManager.instance.leftPlayerManager.GetAdditionalDropChance() / 100));

            if (_additionalDropsPercentage > 90)
            {
                _additionalDropsPercentage = 90;
            }
        }

        Crashlytics.Log("Die DieGenerateDrop 2.1");
        // The extra drop needs a successful roll and a non-empty additionalDrops. The enemy's own
        // entries and the race table then go into one weighted picker, and exactly one id is
        // chosen.
        if (Random.Range(0, 101) <= _additionalDropsPercentage && additionalDrops.Count > 0 && !disableDrop)
        {            
            //Enemy specific additional drop
            foreach (KeyValuePair<int, int> entry in additionalDrops)
            {
                additionalDropsRandomizer.Add(entry.Key, entry.Value);
            }

            Crashlytics.Log("Die DieGenerateDrop 2.2");
            //Add common drops which can appear in all common enemies
            Dictionary<int, int> commonAdditionalDrops = GetCommonAdditionalDrops();
            Crashlytics.Log("Die DieGenerateDrop 2.21");
            foreach (KeyValuePair<int, int> entry in commonAdditionalDrops)
            {
                additionalDropsRandomizer.Add(entry.Key, entry.Value);
            }

            Crashlytics.Log("Die DieGenerateDrop 2.22");
            // Picks one id with probability weight over total weight. With replacement, the entry
            // stays in the picker.
            int randomItemId = additionalDropsRandomizer.NextWithReplacement();
            Crashlytics.Log("Die DieGenerateDrop 2.23 randomItemId:" + randomItemId);
            drops.Add(itemManager.GetItemById(randomItemId));

            Crashlytics.Log("Die DieGenerateDrop 2.3");
        }

        if (proceduralKeyId != 0)
        {
            drops.Add(GameManager.instance.itemManager.GetItemById(proceduralKeyId));
        }

        Crashlytics.Log("Die DieGenerateDrop 3.1");
        if (drops.Count > 0)
        {
            Crashlytics.Log("Die DieGenerateDrop 3.2");
            // The prefab is loaded from a Resources folder under the name "DropPrefab". The list
            // is handed to its Drop component.
            GameObject dropGO = Instantiate(Resources.Load("DropPrefab"), transform.position, Quaternion.identity) as GameObject;
            dropGO.GetComponent<Drop>().items = drops;

            Crashlytics.Log("Die DieGenerateDrop 3.3");
        }
    }

    /// <summary>
    /// Static, so each subscriber hears about every enemy's death, and Die raises it with the dying
    /// enemy.
    /// </summary>
    public static event System.Action<BaseEnemy> enemyDeadEvent;

    /// <summary>
    /// Marks the enemy dead first, so any Hurt, Heal or Update during the rest of the sequence
    /// returns early. It then stops animations, tells the side quest manager, spawns linked enemies
    /// and raises the death event. The agent, sound, panel, collider, chat and attack-range list
    /// follow, then the subclass's Health0Event, the drops and an analytics event.
    /// </summary>
    public void Die()
    {
        isDead = true;

        DieSetAnimations();
        DieNotifySideQuest();

        //Activating enemies for example bosses
        if (activateEnemiesOnDie.Count > 0)
        {
            ActivateEnemies();
        }

        if (enemyDeadEvent != null)
        {
            enemyDeadEvent(this);
        }

        // Turning the agent off stops movement, and SetToAggressive later refuses to act on a
        // disabled agent.
        navMeshAgent.enabled = false;
        gameManager.audioManager.EnemyDie(dieClips);
        gameManager.HideEnemyInfoPanel(this);
        // Shifts the collider 200 units below the body, so it no longer sits where the corpse is
        // shown.
        skeletonCollider.center = new Vector3(0, -200f, 0);
        gameManager.AddChatLine(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/X is dead"), fancyName));

        // Removal matters here because Update stops before its own range check once isDead is set.
        gameManager.RemoveEnemyFromAttackRange(this);

        Health0Event();

        DieGenerateDrop();

        //Unity analytics
        string eventName = "EnemyDied";
        Dictionary<string, object> parameters = new Dictionary<string, object>()
            {
                { "enemyName", gameObject.name },
            };
        // Sends a Unity Analytics custom event named EnemyDied with the GameObject name as its
        // only parameter.
        Analytics.CustomEvent(eventName, parameters);
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the level is baseDropLevel - 1 or
    /// baseDropLevel. A result below 1 is raised to 1. Example: baseDropLevel 5 gives 4 or 5, and
    /// baseDropLevel 1 gives 0 or 1, where 0 becomes 1.
    /// </summary>
    private int GetDropLevel()
    {
        int level = Random.Range(localEnemyData.baseDropLevel - 1, localEnemyData.baseDropLevel + 1);

        if (level < 1)
        {
            level = 1;
        }

        return level;
    }

    /// <summary>
    /// Starts a chase. It does nothing while the agent is disabled, which is the case after death
    /// and during the Spawn rise. MELEE and MAGIC get their own stopping distance; any other attack
    /// type keeps whatever stopping distance the agent already has.
    /// </summary>
    private void SetToAggressive()
    {
        if (!navMeshAgent.enabled)
        {
            return;
        }

        isAggressive = true;
        navMeshAgent.isStopped = false;
        animator.SetBool("Idle", false);
        animator.SetBool("Walk", true);

        if (attackType == AttackType.MELEE)
        {
            navMeshAgent.stoppingDistance = agentStoppingDistance;
        }
        else if(attackType == AttackType.MAGIC)
        {
            navMeshAgent.stoppingDistance = agentStoppingDistanceForRangedAttack;
        }
    }

    /**
     * Because Ranged enemies on SEARCHING FOR PLAYERE_STATE will have larger stoppingDistance,
     * hence we check and revert it back to their original sotppingDistance.
     */
    private void SetStoppingDistanceToMax()
    {
        if (attackType == AttackType.MELEE)
        {
            navMeshAgent.stoppingDistance = agentStoppingDistance;
        }
        //Reset stopping distance if it was larger due to searching
        else if (attackType == AttackType.MAGIC)
        {
            navMeshAgent.stoppingDistance = agentStoppingDistanceForRangedAttack;
        }
    }

    /// <summary>
    /// Drops aggression and hides the info panel. The enemy then either resumes its patrol route
    /// from the stored index or stands idle with the agent stopped.
    /// </summary>
    private void SetToPeaceful()
    {
        isAggressive = false;

        gameManager.HideEnemyInfoPanel(this);

        if (patrolPoints.Length > 0)
        {
            isPatroling = true;
            navMeshAgent.autoBraking = false;
            navMeshAgent.stoppingDistance = 0;
            GotoNextPoint();
            animator.SetBool("Walk", true);
            animator.SetBool("Idle", false);
        }
        else
        {
            navMeshAgent.isStopped = true;
            animator.SetBool("Walk", false);
            animator.SetBool("Idle", true);
        }        
    }

    /// <summary>
    /// Casts from the enemy toward the player on the player and wall layers, limited to
    /// startAggressiveDistance. The result is true only when the first hit is the player itself. A
    /// wall in between, or a player out of ray range, gives false. The green debug ray is visible
    /// only in the editor's scene view.
    /// </summary>
    protected bool CanSeeThePlayer()
    {
        Vector3 rayDirection = target.position - transform.position;
        Debug.DrawRay(transform.position, rayDirection, Color.green);

        bool canSee = false;

        RaycastHit hitPlayer;
        if (Physics.Raycast(transform.position, rayDirection, out hitPlayer, startAggressiveDistance, (int) gameManager.playerAndWallLayerMask))
        {
            if(hitPlayer.transform == target.transform)
            {
                canSee = true;
            }
        }

        return canSee;
    }

    /// <summary>
    /// Each effect type is resisted on a roll of 0..100 at or below its resist value. Example: 30
    /// resists 31 of 101 rolls. Names not listed here are never resisted, and an enemy without
    /// data (the training dummy) resists nothing.
    /// </summary>
    public bool AddNegativeStatusEffect(BaseStatusEffect _statusEffect)
    {
        int randomResistNumber = Random.Range(0, 101);

        if (localEnemyData == null)
        {
            // No resist values to roll against.
        }
        else if (_statusEffect.className == "Bleeding")
        {
            if (randomResistNumber <= localEnemyData.statusResistBleeding)
            {
                return false;
            }
        }
        else if (_statusEffect.className == "Blind")
        {
            if (randomResistNumber <= localEnemyData.statusResistBlind)
            {
                return false;
            }
        }
        else if (_statusEffect.className == "Curse")
        {
            if (randomResistNumber <= localEnemyData.statusResistCurse)
            {
                return false;
            }
        }
        else if (_statusEffect.className == "Silence")
        {
            if (randomResistNumber <= localEnemyData.statusResistSilence)
            {
                return false;
            }
        }
        else if (_statusEffect.className == "Weak")
        {
            if (randomResistNumber <= localEnemyData.statusResistWeak)
            {
                return false;
            }
        }

        // An accepted effect is bound to this enemy and added to the list that Update ticks every
        // frame.
        _statusEffect.SetToEnemy(this);
        activeStatusEffects.Add(_statusEffect);

        return true;
    }

    /// <summary>
    /// These checks match on className, so the names must be spelled the same as in
    /// AddNegativeStatusEffect and PerformSkill.
    /// </summary>
    public bool IsSilenced()
    {
        return activeStatusEffects.Exists(x => x.className == "Silence");
    }

    public bool IsBlinded()
    {
        return activeStatusEffects.Exists(x => x.className == "Blind");
    }

    public bool IsWeaked()
    {
        return activeStatusEffects.Exists(x => x.className == "Weak");
    }

    public bool IsCursed()
    {
        return activeStatusEffects.Exists(x => x.className == "Curse");
    }

    public bool IsPoisoned()
    {
        return activeStatusEffects.Exists(x => x.className == "Poisoned");
    }

    /// <summary>
    /// Percent chance on a 1..100 roll that a melee attack uses the Skill animation. The default 0
    /// never succeeds.
    /// </summary>
    public float statusEffectChance = 0;
    /// <summary>
    /// Effect names PerformSkill can cast: Bleeding, Blind, Weak, Curse, Poisoned or Root. Empty
    /// means melee attacks never use the skill.
    /// </summary>
    public List<string> statusEffectsToCast = new List<string>();

    public float statusEffectBleedDamageAmountPercentage = 2;
    public float statusEffectPoisionDamageAmountPercentage = 1;

    public List<BaseStatusEffect> activeStatusEffects = new List<BaseStatusEffect>();

    /// <summary>
    /// Ticks every effect first and removes the ended ones afterwards, so the list is not changed
    /// while it is being walked.
    /// </summary>
    private void UpdateRemoveStatusEffects()
    {
        for (int i = 0; i < activeStatusEffects.Count; i++)
        {
            activeStatusEffects[i].Tick();
        }

        activeStatusEffects.RemoveAll(item => item.isEnded);
    }

    public float lastStatusEffectUpdate = 0;
    /// <summary>
    /// Per-frame driver. It ticks status effects before the death check, so effects keep running on
    /// a dead enemy. A level change skips everything, and game over freezes the enemy in idle.
    /// Otherwise it updates attack range, then either handles the dummy or runs aggression, patrol,
    /// arrival, search and attack logic.
    /// </summary>
    void Update()
    {
        if (GameManager.instance.isLevelChangingInProgress)
        {
            return;
        }

        UpdateRemoveStatusEffects();

        //Training dummy as no nav mesh
        if (attackType != AttackType.TRAINING_DUMMY && navMeshAgent == null)
        {
            return;
        }

        if(isDead)
        {
            return;
        }

        if (gameManager.isGameOver)
        {
            navMeshAgent.isStopped = true;
            animator.SetBool("Idle", true);
            return;
        }

        float distanceToPlayer = Vector3.Distance(transform.position, target.position);

        if (distanceToPlayer <= attackableFromDistance)
        {
            gameManager.AddEnemyToAttackRange(this);
        }
        else
        {
            gameManager.RemoveEnemyFromAttackRange(this);
        }

        //Support for training dummy
        if (attackType == AttackType.TRAINING_DUMMY)
        {
            if (distanceToPlayer > attackableFromDistance)
            {
                gameManager.HideEnemyInfoPanel(this);
            }
        }
        else
        {
            UpdateCheckForPlayer();

            if (isAggressive)
            {
                navMeshAgent.SetDestination(targetForAgent.position); // not the target: If Player Switching occured enemy can't reach the new character position
            }
            else
            {
                if (isPatroling)
                {
                    // Choose the next destination point when the agent gets
                    // close to the current one.
                    if (navMeshAgent.remainingDistance < 0.5f)
                    {
                        GotoNextPoint();
                    }
                }

                return;
            }

            // Check if we've reached the destination
            if (isAggressive && !navMeshAgent.pathPending)
            {
                // Check if we're close enough to the destination
                if (navMeshAgent.remainingDistance - 0.1f <= navMeshAgent.stoppingDistance)
                {
                    animator.SetBool("Walk", false);
                    animator.SetBool("Idle", true);

                    if (!isAttacking)
                    {
                        // Arrived but the player is not visible: the enemy shrinks its stopping
                        // distance by 0.05 per frame to creep forward. It gives up once the
                        // distance is 1 or less. Example: a MAGIC enemy at 10 needs about 180
                        // frames, a melee enemy at 3 about 40.
                        if (!CanSeeThePlayer())
                        {
                            //If enemy is searching for the player then there is no need to stop him when he reaches the destination
                            if (navMeshAgent.stoppingDistance > 1)
                            {
                                navMeshAgent.autoBraking = false;
                                navMeshAgent.stoppingDistance -= 0.05f;
                                navMeshAgent.isStopped = false;
                                return;
                            }
                            else
                            {
                                SetToPeaceful();
                            }
                        }
                        else
                        {
                            // The player is visible again, so any distance lost while searching is
                            // restored.
                            SetStoppingDistanceToMax();
                        }
                    }

                    //Bug fix because I realised some enemies are not attacking when they are too close to the player and velocity is zero
                    //Always check if he has no path or velocity is zero
                    if (!navMeshAgent.hasPath || navMeshAgent.velocity.sqrMagnitude == 0)
                    {
                        // Attacks only start once the agent has stopped. The enemy turns on the Y
                        // axis only, over 0.5 seconds, and only once per arrival.
                        if (!isFacingPlayer)
                        {
                            transform.DOLookAt(targetForAgent.position, 0.5f, AxisConstraint.Y);
                            isFacingPlayer = true;
                        }

                        if (!isAttacking && !isDead)
                        {
                            // Stored so Die can stop it. The name string must match the Attack
                            // coroutine method.
                            attackCoroutine = StartCoroutine("Attack");
                        }
                    }
                }
                else
                {
                    animator.SetBool("Walk", true);
                    animator.SetBool("Idle", false);
                    // Walking again, so the next arrival turns to face the player anew.
                    isFacingPlayer = false;
                }
            }
        }
    }

    /// <summary>
    /// Switches state with hysteresis. A peaceful enemy turns aggressive within
    /// startAggressiveDistance only if the ray hits the player first. An aggressive one turns
    /// peaceful only at endAggressiveDistance or more, with no line-of-sight check. Example with 15
    /// and 25: at 20 a peaceful enemy stays peaceful and an aggressive one keeps chasing.
    /// </summary>
    private void UpdateCheckForPlayer()
    {
        float distanceToPlayer = Vector3.Distance(transform.position, target.position);

        if (!isAggressive)
        {
            if (distanceToPlayer <= startAggressiveDistance)
            {
                RaycastHit hitPlayer;
                Vector3 rayDirection = target.position - transform.position;

                if (Physics.Raycast(transform.position, rayDirection, out hitPlayer, startAggressiveDistance, (int) GameManager.instance.playerAndWallLayerMask))
                {
                    if(hitPlayer.transform == target.transform)
                    {
                        SetToAggressive();
                    }
                }
            }
        }
        else
        {
            if (distanceToPlayer >= endAggressiveDistance)
            {
                SetToPeaceful();
            }
        }
    }

    IEnumerator DieAnim()
    {
        animator.SetTrigger("Die01");

        Debug.Log("inside DieAnim");

        yield return null;
    }

    /// <summary>
    /// Rolls damage within 20% either side of baseDamage, then takes 20% off if Weak, with a floor
    /// of 0. Example: baseDamage 10 gives 8..12, and Weak makes that 6.4..9.6.
    /// </summary>
    private float GetDamage()
    {
        float margin = localEnemyData.baseDamage * 0.2f;
        float damage = Random.Range(localEnemyData.baseDamage - margin, localEnemyData.baseDamage + margin);

        if (IsWeaked())
        {
            damage -= damage * 0.2f; //Reduce Damage by 20%
        }

        if (damage < 0)
        {
            damage = 0;
        }

        return damage;
    }

    /// <summary>
    /// Casts one debuff on a randomly chosen player, or falls back to a plain melee attack. Effects
    /// the chosen player already has are filtered out, so a cast never doubles one. Bleeding has no
    /// such check and stays available. Skill sound plays only for a cast.
    /// </summary>
    public void PerformSkill()
    {
        if (isDead)
        {
            return;
        }

        if (statusEffectsToCast.Count > 0)
        {
            string targetSide = "left";

            // The int upper bound is excluded, so the roll is 1 or 2 and each side is picked half
            // the time.
            int randomNumber = Random.Range(1, 3);
            if (randomNumber == 2)
            {
                targetSide = "right";
            }

            //filter out if that player already has the status effect
            List<string> availableFilteredStatusEffect = new List<string>();
            foreach (string _statusEffect in statusEffectsToCast)
            {
                bool hasAlready = false;

                if (_statusEffect == "Weak")
                {
                    if (targetSide == "left" && GameManager.instance.leftPlayerManager.IsWeaked())
                    {
                        hasAlready = true;
                    }
                    if (targetSide == "right" && GameManager.instance.rightPlayerManager.IsWeaked())
                    {
                        hasAlready = true;
                    }
                }

                if (_statusEffect == "Curse")
                {
                    if (targetSide == "left" && GameManager.instance.leftPlayerManager.IsCursed())
                    {
                        hasAlready = true;
                    }
                    if (targetSide == "right" && GameManager.instance.rightPlayerManager.IsCursed())
                    {
                        hasAlready = true;
                    }
                }

                if (_statusEffect == "Blind")
                {
                    if (targetSide == "left" && GameManager.instance.leftPlayerManager.IsBlinded())
                    {
                        hasAlready = true;
                    }
                    if (targetSide == "right" && GameManager.instance.rightPlayerManager.IsBlinded())
                    {
                        hasAlready = true;
                    }
                }

                if (_statusEffect == "Poisoned")
                {
                    if (targetSide == "left" && GameManager.instance.leftPlayerManager.IsPoisoned())
                    {
                        hasAlready = true;
                    }
                    if (targetSide == "right" && GameManager.instance.rightPlayerManager.IsPoisoned())
                    {
                        hasAlready = true;
                    }
                }

                if (_statusEffect == "Root")
                {
                    if (targetSide == "left" && GameManager.instance.leftPlayerManager.IsRooted())
                    {
                        hasAlready = true;
                    }
                    if (targetSide == "right" && GameManager.instance.rightPlayerManager.IsRooted())
                    {
                        hasAlready = true;
                    }
                }

                if (!hasAlready)
                {
                    availableFilteredStatusEffect.Add(_statusEffect);
                }
            }

            // Every effect is already on that player. A melee enemy hits normally instead, and
            // other types do nothing.
            if (availableFilteredStatusEffect.Count == 0)
            {
                //Perform attack
                if (attackType == AttackType.MELEE)
                {
                    PerformAttack();
                }

                return;
            }

            // Picks uniformly among the effects still available. Example: with Blind and Curse
            // left, each has a 50% chance.
            int rand = Random.Range(0, availableFilteredStatusEffect.Count);
            string statusEffectHexNameToPerfom = availableFilteredStatusEffect[rand];

            BaseStatusEffect statusEffect = new Bleeding();

            if (statusEffectHexNameToPerfom == "Bleeding")
            {
                statusEffect = new Bleeding();
                statusEffect.damageAmountPercentage = statusEffectBleedDamageAmountPercentage;
            }
            else if (statusEffectHexNameToPerfom == "Blind")
            {
                statusEffect = new Blind();
            }
            else if (statusEffectHexNameToPerfom == "Weak")
            {
                statusEffect = new Weak();
            }
            else if (statusEffectHexNameToPerfom == "Curse")
            {
                statusEffect = new Curse();
            }
            else if (statusEffectHexNameToPerfom == "Poisoned")
            {
                statusEffect = new Poisoned();
                statusEffect.damageAmountPercentage = statusEffectPoisionDamageAmountPercentage;
            }
            else if (statusEffectHexNameToPerfom == "Root")
            {
                statusEffect = new Root();
                // Root lasts 7, the unit being that of the effect's remainingTime.
                statusEffect.remainingTime = 7;
            }

            // The effect is bound to the chosen player manager and added to that player's own
            // active list.
            if (targetSide == "left")
            {
                statusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);
                GameManager.instance.leftPlayerManager.activeStatusEffects.Add(statusEffect);
                
            }
            else
            {
                statusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);
                GameManager.instance.rightPlayerManager.activeStatusEffects.Add(statusEffect);
                
            }

            gameManager.audioManager.EnemyAttack(skillClips);
        }
        else
        {
            //Normal Attack 
            if (attackType == AttackType.MELEE)
            {
                PerformAttack();
            }           
        }
    }
    
    /// <summary>
    /// Rolls to hit against GetChanceToHit, then asks the game manager to damage the closest
    /// player. The attack sound plays only when that call returns true; a failed roll plays the
    /// miss sound and logs it to chat.
    /// </summary>
    private void PerformAttack()
    {
        if (isDead)
        {
            return;
        }

        if (IsHit())
        {
            if (gameManager.DamageClosestPlayer(GetDamage(), transform))
            {
                gameManager.audioManager.EnemyAttack(attackClips);
            }
        }
        else
        {
            gameManager.audioManager.EnemyAttackMiss();
            gameManager.AddChatLine(string.Format(I2.Loc.LocalizationManager.GetTranslation("Dynamic/X missed"), fancyName));
        }
    }

    /// <summary>
    /// Depends on enemyProjectile, which Awake assigns only for MAGIC enemies. It sets the
    /// projectile's damage before launching it.
    /// </summary>
    private void PerformRangedAttack()
    {
        enemyProjectile.baseDamage = GetDamage();
        enemyProjectile.StartMove();
    }

    /// <summary>
    /// One attack cycle. It faces the player, marks isAttacking, sets the animation trigger for the
    /// attack type, then waits a random cooldown before clearing isAttacking so Update may start
    /// the next cycle.
    /// </summary>
    IEnumerator Attack()
    {
        if (gameManager.isGameOver)
        {
            yield break;
        }

        if (isDead)
        {
            yield break;
        }

        transform.DOLookAt(targetForAgent.position, 0.5f, AxisConstraint.Y);

        isAttacking = true;
        animator.SetBool("Walk", false);
        animator.SetBool("Idle", true);

        //Melee Attack with chance to cast a debuff status
        if (attackType == AttackType.MELEE)
        {
            // The roll covers 1..100, so statusEffectChance 60 casts 60% of the time. The skill
            // also needs a Skill state, at least one listed effect and no Silence.
            int skillAttackRandomNumber = UnityEngine.Random.Range(1, 101);
            if (skillAttackRandomNumber <= statusEffectChance && statusEffectsToCast.Count > 0 && animator.HasState(0, Animator.StringToHash("Skill")) && !IsSilenced())
            {
                animator.SetTrigger("Skill");
            }
            else
            {
                // Roll 1..3. A third roll without an attack3 state falls back to Attack01, which
                // then plays two thirds of the time.
                int attackRandomNumber = Random.Range(1, 4);
                if (attackRandomNumber == 1)
                {
                    animator.SetTrigger("Attack01");
                }
                else if (attackRandomNumber == 2)
                {
                    animator.SetTrigger("Attack02");
                }
                else
                {
                    if (animator.HasState(0, Animator.StringToHash("attack3")))
                    {
                        animator.SetTrigger("Attack03");
                    }
                    else
                    {
                        animator.SetTrigger("Attack01");
                    }
                }
            }            
        }
        else if (attackType == AttackType.MAGIC)
        {
            animator.SetTrigger("Cast01");
        }
        else if (attackType == AttackType.RANGED)
        {
            animator.SetTrigger("Ranged01");
        }
        
        // The cooldown ranges from a third below to half above attackRate. Example: attackRate 3
        // gives 2 to 4.5 seconds.
        float randomTime = Random.Range(localEnemyData.attackRate - localEnemyData.attackRate / 3, localEnemyData.attackRate + localEnemyData.attackRate / 2);

        yield return new WaitForSeconds(randomTime);

        isAttacking = false;
    }

    /**
     * After death, enemies can activate other enemies
     */
    private void ActivateEnemies()
    {
        if (activateEnemiesOnDie.Count > 0)
        {
            List<BaseEnemy> _activatedEnemies = new List<BaseEnemy>();
            foreach (GameObject enemyGO in activateEnemiesOnDie)
            {
                BaseEnemy enemy = enemyGO.GetComponent<BaseEnemy>();

                if (enemy != null)
                {
                    // Spawn activates the enemy, whose first Awake sets its base data, so the
                    // dungeon's data comes after it.
                    enemy.Spawn(enemyGO.transform.position);

                    if (GameManager.instance.dailyDungeonManager.startedDungeon != null)
                    {
                        enemy.SetForDailyDungeon();
                    }

                    _activatedEnemies.Add(enemy);
                }
            }

            if (GameManager.instance.dailyDungeonManager.startedDungeon != null)
            {
                GameObject doorGO = GameObject.Find("RewardDoorRoute" + GameManager.instance.dailyDungeonManager.startedDungeonRoute);

                if (doorGO != null)
                {
                    doorGO.GetComponent<Door>().AddEnemies(_activatedEnemies);
                }
            }
        }
    }

    /// <summary>
    /// Places the enemy at the given X and Z, keeping its own Y, and plays a free pooled particle.
    /// It then raises the enemy from 3 units below to local height 0, after a 0.8 second delay,
    /// over 0.6 seconds. The agent stays disabled until the rise completes, so the tween alone
    /// moves the enemy.
    /// </summary>
    public void Spawn(Vector3 positionToSpawnAt)
    {
        Transform spawnParticleTransform = null;
        Transform spawnParticlePool = GameObject.Find("SpawnParticlePool").transform;

        if (spawnParticlePool != null)
        {
            // The loop keeps overwriting its pick, so the last inactive child in the pool is the
            // one used.
            foreach (Transform spawnParticle in spawnParticlePool)
            {
                if (!spawnParticle.gameObject.activeSelf)
                {
                    spawnParticleTransform = spawnParticle;
                }
            }
        }

        transform.position = new Vector3(positionToSpawnAt.x, transform.position.y, positionToSpawnAt.z);
        GetComponent<NavMeshAgent>().enabled = false;

        if (spawnParticleTransform != null)
        {
            spawnParticleTransform.position = transform.position + new Vector3(0, 2, 0);
            spawnParticleTransform.gameObject.SetActive(true);

            spawnParticleTransform.GetComponent<ParticleSystem>().Play();
        }

        transform.position = transform.position + new Vector3(0, -3, 0);

        // Activating a GameObject for the first time runs Awake, so a previously inactive enemy is
        // initialized at this point.
        gameObject.SetActive(true);
        transform.DOLocalMoveY(0f, 0.6f).SetDelay(0.8f).SetEase(Ease.OutBack).OnComplete(() =>
       {
           AudioManager.instance.PlayLocalTeleport();
           // On completion the agent is turned back on, a teleport sound plays, and the particle
           // is stopped and returned to the pool as inactive.
           GetComponent<NavMeshAgent>().enabled = true;

           if (spawnParticleTransform != null)
           {
               spawnParticleTransform.GetComponent<ParticleSystem>().Stop();

               spawnParticleTransform.gameObject.SetActive(false);
           }
       });
    }

    private void TestDie()
    {
        Hurt(10, null);
    }
}
