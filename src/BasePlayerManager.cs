/*
 * Shared player logic for the left or right player: stats, experience and levels, health and mana
 * with their UI bars, damage taken, death and revival, ability points, and timed status effects.
 * Awake creates the Stat and finds the GameManager before the subclass SetUp runs, and every other
 * method assumes both exist. Experience goes through AddXp into HandleLevelUp, using the
 * cumulative xpForLevel table, and AfterLoad rebuilds the level from saved xp. Many lookups pick
 * left or right GameManager data by comparing playerPosition with "left". Status effects live in
 * activeStatusEffects; Update ticks them every frame, and other methods find them by their
 * className string.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using System.Collections;
using UnityEngine;
using UnityEngine.Analytics;
using System;
using System.Linq;
using TMPro;
using I2.Loc;

public abstract class BasePlayerManager : MonoBehaviour
{
    public Image hpBarImage;
    public Image manaBarImage;
    public Image castBarImage;

    public TextMeshProUGUI hpText;
    public TextMeshProUGUI manaText;
    public TextMeshProUGUI damageAmountText;
    public GameObject damageAmountTextGo;
    public Image skullImage;
    public Image bloodImage;
    public Image levelUpImage;
    public GameObject castBarPanel;

    protected GameManager gameManager;
    protected string playerName;
    protected float strikeEffectPositionShift;
    protected float strikeEffectRotationShift;
    public bool isCasting;
    protected Coroutine regenManaCoroutine;
    public Skill lastUsedSkill;
    public Stat stat;
    /// <summary>
    /// Total xp needed to reach each level, for levels 1 to 38, added in ascending order. The level
    /// lookups below walk it in that order, and 38 is the cap.
    /// </summary>
    public Dictionary<int, int> xpForLevel;
    public bool isBlocking = false;
    public String playerPosition;
    public float lastStatusEffectUpdate;
    public List<BaseStatusEffect> activeStatusEffects;

    public BasePlayerManager()
    {
        this.playerName = "Player";
        this.xpForLevel = new Dictionary<int, int> {
            {1,0},
            {2,40},
            {3,110},
            {4,200},
            {5,320},
            {6,600},
            {7,1000},
            {8,2500},
            {9,3700},
            {10,5000},
            {11,6500},
            {12,9000},
            {13,13000},
            {14,20000},
            {15,30000},
            {16,45000},
            {17,60000},
            {18,80000},
            {19,100000},
            {20,120000},
            {21,140000},
            {22,170000},
            {23,210000},
            {24,280000},
            {25,350000},
            {26,400000},
            {27,460000},
            {28,530000},
            {29,620000},
            {30,720000},
            {31,840000},
            {32,990000},
            {33,1140000},
            {34,1270000},
            {35,1450000},
            {36,1600000},
            {37,1800000},
            {38,2000000},

        };
        activeStatusEffects = new List<BaseStatusEffect>();
    }

    public abstract void SetUp();

    public bool IsAbilityLearned(int abilityId)
    {
        return stat.learnedAbilities.ContainsKey(abilityId);
    }

    public float GetManaPoints()
    {
        return stat.manaPoints;
    }

    /// <summary>
    /// At the level cap GetNextLevel returns the default pair with key 0, so no xp is added at all.
    /// </summary>
    public void AddXp(int xp)
    {
        var nextLevel = GetNextLevel();

        if(nextLevel.Key != 0)
        {
            stat.xp += xp;
            // HandleLevelUp raises at most one level per call. A large xp gain that crosses
            // several thresholds completes the rest on later AddXp calls or through AfterLoad.
            HandleLevelUp();
        }
    }

    public string GetNextLevelXP()
    {
        var nextLevel = GetNextLevel();

        if (nextLevel.Key == 0)
        {
            return "Level Cap";
        }

        return nextLevel.Value.ToString();
    }

    /// <summary>
    /// stat.level must be a table key (1 to 38), or the indexer throws.
    /// </summary>
    public int GetCurrentLevelXP()
    {
        return this.xpForLevel[stat.level];
    }


    /// <summary>
    /// Returns the first entry whose level is above the current one, or the default pair (0, 0)
    /// when none exists. Callers test Key against 0 to detect the cap.
    /// </summary>
    KeyValuePair<int, int> GetNextLevel()
    {
       return this.xpForLevel.FirstOrDefault(x => x.Key > stat.level);
    }

    /// <summary>
    /// Derives the level from saved xp. The first entry whose threshold exceeds the xp gives that
    /// level minus one: 150 xp finds level 4 (200), so the player is level 3. With 2000000 xp or
    /// more no entry qualifies, so the level becomes the highest key, 38.
    /// </summary>
    public void AfterLoad()
    {
        int level = 0;
        KeyValuePair<int, int> maxLevel = this.xpForLevel.FirstOrDefault(x => x.Value > stat.xp);

        if (maxLevel.Key == 0)
        {
            level = this.xpForLevel.Keys.Max();
        }
        else
        {
            level = maxLevel.Key - 1;
        }

        stat.level = level;
    }

    /// <summary>
    /// Refunds every point spent, including upgrades: abilities at levels 2 and 3 return 5 points.
    /// It then empties skill slots 1 to 8 for this player's side.
    /// </summary>
    public void ResetAbilityPoints()
    {
        int learnedAbilityPoints = 0;
        foreach (KeyValuePair<int, int> learnedAbility in stat.learnedAbilities)
        {
            learnedAbilityPoints += learnedAbility.Value;
        }


        stat.learnedAbilities.Clear();

        stat.unusedAbilityPoints += learnedAbilityPoints;

        if (this.playerPosition == "left")
        {
            foreach (var item in Enumerable.Range(1, 8))
            {

                gameManager.leftPlayerSkillSlots[item] = null;

                // Buttons are found by name, for example "AttackButtonSlot3Left". GameObject.Find
                // returns null when nothing matches, so all eight buttons for the side must exist
                // in the scene.
                GameObject button = GameObject.Find("AttackButtonSlot" + item + "Left");
                AttackButton attackButton = button.GetComponent<AttackButton>();
                attackButton.SetSkill();
            }
        }
        else
        {
            foreach (var item in Enumerable.Range(1, 8))
            {

                gameManager.rightPlayerSkillSlots[item] = null;

                GameObject button = GameObject.Find("AttackButtonSlot" + item + "Right");
                AttackButton attackButton = button.GetComponent<AttackButton>();
                attackButton.SetSkill();
            }
        }


    }

    /// <summary>
    /// Level 1 with 0 xp gaining 150 goes to level 2, because 150 ≥ 40. The level 3 threshold of
    /// 110 is already met but is applied only on a later call. Each level-up grants 10 stat points,
    /// 1 ability point, and a full heal and mana refill.
    /// </summary>
    void HandleLevelUp()
    {
        KeyValuePair<int, int> nextLevel = this.GetNextLevel();
        if (nextLevel.Key != 0)
        {

            if (stat.xp >= nextLevel.Value)
            {

                stat.level = nextLevel.Key;
                stat.unusedStatPointsForLevelUp += 10;
                stat.unusedAbilityPoints += 1;
                gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/X is now level y and got an ability point."),
                    this.stat.name,
                     stat.level
                    ));
                FloatingTextManager.instance.ShowText(string.Format(
                    LocalizationManager.GetTranslation("Dynamic/X is now level y and got an ability point."),
                this.stat.name,
                 stat.level),
                 1.5f);
                levelUpImage.enabled = true;
                gameManager.audioManager.PlayerLevelUp();
                Analytics.CustomEvent("PlayerLevelUp", new Dictionary<string, object>
                {
                    {"level", stat.level}
                });

                // automatic full health and mana restore
                AddHp(stat.maxHealthPoints);
                AddMana(stat.maxManaPoints);

                // AddHp and AddMana already refresh their bars when they change a value. These
                // calls also refresh the bars when the player was already full.
                UpdateHealthBar();
                UpdateManaBar();
            }
        }
    }

    /// <summary>
    /// Stat must exist and gameManager must be found before SetUp runs, because subclasses fill
    /// stats in SetUp.
    /// </summary>
    public virtual void Awake()
    {
        stat = new Stat();
        this.gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        SetUp();
    }

    /// <summary>
    /// Started on the GameManager by Resurrect and Respawn, which is why Die stops it there. Each
    /// tick adds the per-second amount once, whatever manaRegenTickSeconds is, and skips while the
    /// player is dead or mana is full.
    /// </summary>
    public IEnumerator RegenMana()
    {
        while (!gameManager.isGameOver)
        {
            if (stat.healthPoints > 0 && stat.manaPoints < stat.maxManaPoints)
            {
                this.AddMana(GetManaRegenPerSecond());
            }

            yield return new WaitForSeconds(stat.manaRegenTickSeconds);
        }
    }

    public float GetManaRegenPerSecond()
    {
        // A spirit of 32 gives 32^0.35 ≈ 3.36, divided by 2.9 ≈ 1.16 per tick. An active ManaRegen
        // effect of 50 adds half of that, about 1.74 in total.
        float manaRegenPerSec = (float)Math.Pow((stat.calculatedSpirit), 0.35f) / 2.9f;
        float bonus = manaRegenPerSec * this.GetManaRegenMultiplierFromStatusEffects();
        return manaRegenPerSec + bonus;
    }
    public void ShowCastBar()
    {
        castBarPanel.SetActive(true);
    }

    public void HideCastBar()
    {
        castBarPanel.SetActive(false);
    }

    public void SetCastBarFillAmount(float fillAmount)
    {
        castBarImage.fillAmount = fillAmount;
    }

    public void UseMana(float manaAmount)
    {
        if (manaAmount > 0)
        {
            stat.manaPoints -= manaAmount;
            UpdateManaBar();
        }
    }

    /// <summary>
    /// Clamps overhealing before the bar ratio is computed, so the fill stays within 0 to 1 at the
    /// top end.
    /// </summary>
    public void UpdateHealthBar()
    {
        if (stat.healthPoints > stat.maxHealthPoints)
        {
            stat.healthPoints = stat.maxHealthPoints;
        }

        hpBarImage.fillAmount = stat.healthPoints / stat.maxHealthPoints;

        if (stat.healthPoints <= 0)
        {
            skullImage.enabled = true;
        }

        hpText.text = stat.healthPoints.ToString("0") + "/" + stat.maxHealthPoints.ToString("0");
    }

    public void UpdateManaBar()
    {
        manaBarImage.fillAmount = stat.manaPoints / stat.maxManaPoints;

        manaText.text = stat.manaPoints.ToString("0") + "/" + stat.maxManaPoints.ToString("0");
    }

    /// <summary>
    /// Does nothing while the player is dead or mana is already full. Otherwise it caps the gain at
    /// the missing amount: 80/100 plus 30 adds only 20.
    /// </summary>
    public void AddMana(float manaAmount) {
        if (stat.healthPoints <= 0) {
            return;
        }
        if (stat.manaPoints < stat.maxManaPoints) {
            if (stat.manaPoints + manaAmount > stat.maxManaPoints) {
                manaAmount = (stat.maxManaPoints) - stat.manaPoints;
            }

            stat.manaPoints += manaAmount;
            UpdateManaBar();
        }
    }

    /// <summary>
    /// Follows the same rules as AddMana. The chat line reports the capped amount, and nothing is
    /// logged when health is already full.
    /// </summary>
    public void AddHp(float healAmount)
    {
        if (stat.healthPoints <= 0)
        {
            return;
        }
        if (stat.healthPoints < stat.maxHealthPoints)
        {
            if (stat.healthPoints + healAmount > stat.maxHealthPoints)
            {
                healAmount = (stat.maxHealthPoints) - stat.healthPoints;
            }

            stat.healthPoints += healAmount;
            gameManager.AddChatLine(
                string.Format(LocalizationManager.GetTranslation("Dynamic/X got y health points."),
                stat.name,
                healAmount.ToString("0.0"))
                );
            UpdateHealthBar();

        }
    }

    public bool IsDead()
    {
        if (stat.healthPoints <= 0)
        {
            return true;
        }
        return false;
    }

    public bool HurtPercentage(float percentage, bool needHurtSound = true)
    {
        // percentage is out of 100 and taken from max health: 20 on a 250 max deals 50 before
        // reductions.
        float calculatedDamage = stat.maxHealthPoints * (percentage / 100);

        return Hurt(calculatedDamage, needHurtSound);
    }

    /// <summary>
    /// Returns false only when the player is already dead or blocking; a block absorbs all of the
    /// damage. In every other case it returns true, including when god mode leaves health
    /// untouched.
    /// </summary>
    public bool Hurt(float damage, bool needHurtSound=true)
    {

        if (IsDead())
        {
            return false;
        }

        if (isBlocking)
        {

            gameManager.AddChatLine(stat.name + " blocked <color=#ff0000ff>" + damage.ToString("0.0") + "</color> damage from Skeleton warrior");
            gameManager.audioManager.PlayerBlockWithShield();
            return false;
        }

        float reducedDamageAmount = GetReducedHurtDamage(damage);
        // The amount that defense absorbed, shown as the "resisted" part of the chat line.
        float reducedDamageAmountRounded = damage - reducedDamageAmount;

        // Curse replaces the defense-reduced value with 110% of the raw damage: 10 becomes 11. The
        // resisted figure still comes from the defense roll.
        if (IsCursed())
        {
            reducedDamageAmount = damage + (damage * 0.1f);
        }

        if (!gameManager.IsGodModeActive())
        {
            stat.healthPoints -= reducedDamageAmount;
        }

        gameManager.AddChatLine(
            string.Format(LocalizationManager.GetTranslation("Dynamic/x took y damage z resisted"),
            stat.name,
            reducedDamageAmount.ToString("0.0"),
            reducedDamageAmountRounded.ToString("0.0"))
            );

        // Clamped to 0 so the bar and text never show negative health.
        if (stat.healthPoints <= 0)
        {
            stat.healthPoints = 0;
            Die();
        }
        else
        {
            if (needHurtSound)
            {
                gameManager.audioManager.PlayerHurt(playerPosition, stat.sex);
            }
            bloodImage.enabled = true;
            damageAmountText.text = reducedDamageAmount.ToString("0.0");
            // Invoke looks the method up by its name string, so renaming HideBloodImage silently
            // stops the overlay from clearing.
            Invoke("HideBloodImage", 0.6f);
        }

        UpdateHealthBar();

        return true;
    }

    private void HideBloodImage()
    {
        bloodImage.enabled = false;
        damageAmountText.text = "";
    }

    /// <summary>
    /// The reduction lies between 2/3 and 3/4 of calculatedDefense/2 × 0.05, because Random.Range
    /// subtracts a quarter to a third of that maximum. Defense 40 gives a maximum of 1, so 10
    /// damage becomes about 9.25 to 9.33. The result never drops below half the incoming damage.
    /// </summary>
    private float GetReducedHurtDamage(float damage)
    {
        float maxReduceAmount = stat.calculatedDefense/2 * 0.05f;
        float reduceAmount = maxReduceAmount - UnityEngine.Random.Range(maxReduceAmount/4, maxReduceAmount/3);
        float reducedDamageAmount = damage - reduceAmount;

        if (reducedDamageAmount < damage / 2)
        {
            reducedDamageAmount = damage/2;
        }


        return reducedDamageAmount;
    }

    private void Die()
    {
        gameManager.PlayerIsDead();
        skullImage.enabled = true;
        // The regen coroutine runs on the GameManager, so it must be stopped through the same
        // object.
        gameManager.StopCoroutine(regenManaCoroutine);
        
        Analytics.CustomEvent("PlayerDiedAt" + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name, new Dictionary<string, object>
        {
            { "position", "x:" + GameManager.instance.playerPrefab.transform.position.x + " z:" + GameManager.instance.playerPrefab.transform.position.z}
        });

        Analytics.CustomEvent("PlayerDied", new Dictionary<string, object>
        {
            { "name", stat.name},
        });

        gameManager.audioManager.PlayerDie(stat.sex);
    }

    /// <summary>
    /// Only acts on a dead player, bringing them back with a third of max health and mana and
    /// restarting mana regen.
    /// </summary>
    public void Resurrect()
    {
        if (IsDead())
        {
            regenManaCoroutine = gameManager.StartCoroutine(RegenMana());
            skullImage.enabled = false;
            stat.healthPoints = stat.maxHealthPoints / 3;
            stat.manaPoints = stat.maxManaPoints / 3;
            UpdateHealthBar();
            UpdateManaBar();


        }
    }

    /// <summary>
    /// Takes 20% of the xp earned past the current level's threshold, truncated to an int. With 150
    /// xp at level 3 (110), it removes 8, leaving 142. The xp never falls below the level's
    /// threshold.
    /// </summary>
    public void RemoveXpAfterDeath()
    {
        int currentLevelXP = this.GetCurrentLevelXP();
        int xpRemoveAmount = (int)((stat.xp - currentLevelXP) * 0.20f);

        stat.xp = stat.xp - xpRemoveAmount;
    }

    /// <summary>
    /// Restores full health and mana and removes up to 10 negative status effects.
    /// </summary>
    public void Respawn()
    {
        regenManaCoroutine = gameManager.StartCoroutine(RegenMana());
        skullImage.enabled = false;
        stat.healthPoints = stat.maxHealthPoints; 
        stat.manaPoints = stat.maxManaPoints;
        UpdateHealthBar();
        UpdateManaBar();
        DispelCasted(10);
    }

    /// <summary>
    /// Learns an ability at level 1 for one point. Returns false if the ability is already known or
    /// no points are left, and hides the level-up icon once points run out.
    /// </summary>
    public bool LearAbility(int abilityId)
    {
        if (!stat.learnedAbilities.ContainsKey(abilityId))
        {
            // has points?
            if (stat.unusedAbilityPoints >= 1)
            {
                stat.learnedAbilities.Add(abilityId, 1);

                stat.unusedAbilityPoints--;
                if(stat.unusedAbilityPoints <= 0)
                {
                    levelUpImage.enabled = false;
                }

                return true;
            }

            return false;
        }
        return false;

    }

    /// <summary>
    /// The counterpart of LearAbility: it spends one point to raise an ability that is already
    /// learned, and fails for unknown abilities.
    /// </summary>
    public bool UpgradeAbility(Skill skill)
    {
        if (stat.learnedAbilities.ContainsKey(skill.id))
        {

            // has points?
            if (stat.unusedAbilityPoints >= 1)
            {
                stat.learnedAbilities[skill.id] = stat.learnedAbilities[skill.id] + 1;

                stat.unusedAbilityPoints--;

                if (stat.unusedAbilityPoints <= 0)
                {
                    levelUpImage.enabled = false;
                }


                return true;

            }

            return false;
        }
        return false;

    }

    public int GetAbilityLevel(int abilityId)
    {
        if (stat.learnedAbilities.ContainsKey(abilityId))
        {
            return stat.learnedAbilities[abilityId];
        }

        return 0;
    }

    /// <summary>
    /// Returns 0 for an unlearned ability, not 1.
    /// </summary>
    public int GetAbilityNextLevel(int abilityId)
    {
        if (stat.learnedAbilities.ContainsKey(abilityId))
        {
            return this.GetAbilityLevel(abilityId) + 1;
        }

        return 0;
    }

    /// <summary>
    /// These checks match effects by their className string, so the names must stay equal to the
    /// strings assigned in the effect classes.
    /// </summary>
    public bool IsBlinded()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Blind");
    }

    public bool IsSilenced()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Silence");
    }
    public bool IsWeaked()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Weak");
    }
    public bool IsCursed()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Curse");
    }
    public bool IsHasted()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Haste");
    }

    public bool IsPoisoned()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Poisoned");
    }

    public bool IsRooted()
    {
        return this.activeStatusEffects.Exists(x => x.className == "Root");
    }

    public bool IsCriticalHitChanced()
    {
        return this.activeStatusEffects.Exists(x => x.className == "CriticalHitChance");
    }
    public bool IsManaRegenStatusEffectActive()
    {
        return this.activeStatusEffects.Exists(x => x.className == "ManaRegen");
    }

    public bool IsDropChanceStatusEffectActive()
    {
        return this.activeStatusEffects.Exists(x => x.className == "DropChance");
    }

    public bool IsDetectHiddenStatusEffectActive()
    {
        return this.activeStatusEffects.Exists(x => x.className == "DetectHiddenStatusEffect");
    }

    public float GetAdditionalDropChance()
    {
        BaseStatusEffect pair = this.activeStatusEffects.Find(x => x.className == "DropChance");

        if (pair != null)
        {
            return pair.damageAmountPercentage;
        }

        return 0;
    }

    public float GetManaRegenMultiplierFromStatusEffects()
    {
        BaseStatusEffect statusEffect = this.activeStatusEffects.Find(x => x.className == "ManaRegen");

        if (statusEffect != null)
        {
            // Converts a percentage into a multiplier: 50 becomes 0.5, which GetManaRegenPerSecond
            // adds on top of the base regen.
            return statusEffect.damageAmountPercentage/100;
        }

        return 0;
    }

    public bool IsAdditionalDropIngredientsChanced()
    {
        return this.activeStatusEffects.Exists(x => x.className == "AdditionalDropIngredientsChance");
    }

    public float GetAdditionalDamageStatusEffectAmount()
    {
        BaseStatusEffect pair = this.activeStatusEffects.Find(x => x.className == "UnholyMightStatusEffect");

        if (pair != null)
        {
            return pair.damageAmountPercentage;
        }

        return 0;
    }

    public float GetCriticalHitChanceStatusEffectAmount()
    {
        BaseStatusEffect pair = this.activeStatusEffects.Find(x => x.className == "CriticalHitChance");

        if (pair != null)
        {
            return pair.damageAmountPercentage;
        }

        return 0;
    }

    public float GetCriticalHitChanceFromGemstones()
    {
        return this.GetSpecialAbilityValue(Item.SpecialAbility.CRITICAL_HIT_CHANCE);
    }

    float GetCriticalHitDamageFromGemstones()
    {
        return this.GetSpecialAbilityValue(Item.SpecialAbility.CRITICAL_HIT_DAMAGE);
    }

    public float GetExperienceFromGemstones()
    {
        return this.GetSpecialAbilityValue(Item.SpecialAbility.ADDITIONAL_EXPERIENCE);
    }

    public List<Item> GetAllEquippedItemsWithRunestoneAsList()
    {
        Dictionary<CharacterSheetManager.SlotId, Item> dict;

        if (this.playerPosition == "left")
        {
            dict = GameManager.instance.characterSheetManager.itemsLeftPlayer;
        }
        else
        {
            dict = GameManager.instance.characterSheetManager.itemsRightPlayer;
        }


        // Keeps only items whose first socket is filled. An item with just its second or third
        // socket filled is excluded, so those gems add nothing in GetSpecialAbilityValue.
        return dict.Where(pair => pair.Value.socket1ItemId != 0)
                                 .Select(pair => pair.Value)
                                 .ToList();

    }

    /// <summary>
    /// Adds up the specialAbilityValue of every socketed gem with the requested ability, across all
    /// three sockets of each kept item.
    /// </summary>
    float GetSpecialAbilityValue(Item.SpecialAbility _specialAbility)
    {
        float amount = 0;

        foreach (Item item in this.GetAllEquippedItemsWithRunestoneAsList())
        {
            if (item.socket1ItemId != 0 && GameManager.instance.itemManager.GetItemById(item.socket1ItemId).specialAbility == _specialAbility)
            {
                amount += GameManager.instance.itemManager.GetItemById(item.socket1ItemId).specialAbilityValue;
            }

            if (item.socket2ItemId != 0 && GameManager.instance.itemManager.GetItemById(item.socket2ItemId).specialAbility == _specialAbility)
            {
                amount += GameManager.instance.itemManager.GetItemById(item.socket2ItemId).specialAbilityValue;
            }

            if (item.socket3ItemId != 0 && GameManager.instance.itemManager.GetItemById(item.socket3ItemId).specialAbility == _specialAbility)
            {
                amount += GameManager.instance.itemManager.GetItemById(item.socket3ItemId).specialAbilityValue;
            }
        }

        return amount;
    }


    /// <summary>
    /// Dexterity 20 and luck 10 give 0.2 + 0.05 = 0.25, before status effect and gemstone bonuses
    /// are added.
    /// </summary>
    public float GetCriticalHitChance()
    {
        return stat.calculatedDexterity * 0.01f 
            + stat.calculatedLuck * 0.005f 
            + GetCriticalHitChanceStatusEffectAmount()
            + GetCriticalHitChanceFromGemstones();
    }

    public float GetCriticalHitDamageInPercentage()
    {
        // Critical hits start at 150% damage, and gemstone bonuses are added in percentage points.
        float damagePercentage = 150f;

        if (this.playerPosition == "left")
        {
            damagePercentage += gameManager.leftPlayerManager.GetCriticalHitDamageFromGemstones();
        }
        else
        {
            damagePercentage += gameManager.rightPlayerManager.GetCriticalHitDamageFromGemstones();
        }

        return damagePercentage;
    }

    public void DispelCasted(int _amountToRemove)
    {
        int removedAmount = 0;

        // ToList iterates over a copy, so removing effects from activeStatusEffects inside the
        // loop is allowed. Each effect's Dispel runs before it leaves the list, and the loop stops
        // after _amountToRemove removals.
        foreach (BaseStatusEffect effect in this.activeStatusEffects.FindAll(x => x.type == BaseStatusEffect.Type.NEGATIVE).ToList())
        {
            removedAmount++;
            effect.Dispel();
            this.activeStatusEffects.Remove(effect);

            if (removedAmount >= _amountToRemove)
            {
                return;
            }
        }
    }

    /// <summary>
    /// Ticks every effect, then removes the finished ones in descending index order so that earlier
    /// indexes stay valid. ElementAtOrDefault skips any index that is no longer in range.
    /// </summary>
    private void Update()
    {
        List<int> indexesToRemove = new List<int>();

        for (int i = 0; i < this.activeStatusEffects.Count; i++)
        {
            this.activeStatusEffects[i].Tick();

            if (this.activeStatusEffects[i].isEnded)
            {
                indexesToRemove.Add(i);
            }
        }

        indexesToRemove.Reverse();

        foreach (var item in indexesToRemove)
        {
            if (this.activeStatusEffects.ElementAtOrDefault(item) != null)
            {
                this.activeStatusEffects.RemoveAt(item);
            }
            
        }
    }

    /// <summary>
    /// Rebuilds concrete effect objects from saved entries by className and copies only the fields
    /// each type uses. Names without a branch here are skipped. Every rebuilt effect gets the saved
    /// remainingTime and is attached to the same side's player manager.
    /// </summary>
    public void LoadStatusEffects(List<BaseStatusEffect> _activeStatusEffectsFromSave)
    {
        if (_activeStatusEffectsFromSave == null)
        {
            return;
        }

        foreach (var item in _activeStatusEffectsFromSave)
        {
            BaseStatusEffect statusEffect = null;
            if (item.className == "Bleeding")
            {
                statusEffect = new Bleeding();
                statusEffect.damageAmount = item.damageAmount;
                statusEffect.damageAmountPercentage = item.damageAmountPercentage;
            }
            if (item.className == "Weak")
            {
                statusEffect = new Weak();
            }
            if (item.className == "Curse")
            {
                statusEffect = new Curse();
            }
            if (item.className == "Silence")
            {
                statusEffect = new Silence();
            }
            if (item.className == "Haste")
            {
                statusEffect = new Haste();
            }
            if (item.className == "Blind")
            {
                statusEffect = new Blind();
            }
            if (item.className == "CriticalHitChance")
            {
                statusEffect = new CriticalHitChance();
                statusEffect.damageAmountPercentage = item.damageAmountPercentage;
            }
            if (item.className == "ManaRegen")
            {
                statusEffect = new ManaRegen();
                statusEffect.damageAmountPercentage = item.damageAmountPercentage;
            }
            if (item.className == "HOT")
            {
                statusEffect = new HOT();
                statusEffect.damageAmount = item.damageAmount;
            }
            if (item.className == "UnholyMightStatusEffect")
            {
                statusEffect = new UnholyMightStatusEffect();
                statusEffect.damageAmountPercentage = item.damageAmountPercentage;
            }
            if (item.className == "DetectHiddenStatusEffect")
            {
                statusEffect = new DetectHiddenStatusEffect();
            }

            if (statusEffect != null)
            {
                statusEffect.remainingTime = item.remainingTime;

                if (this.playerPosition == "left") {
                    statusEffect.SetToPlayer(GameManager.instance.leftPlayerManager);
                }
                else
                {
                    statusEffect.SetToPlayer(GameManager.instance.rightPlayerManager);
                }
                activeStatusEffects.Add(statusEffect);
            }
        }
    }
}
