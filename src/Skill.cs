/*
 * Base for every skill: it holds the skill's data and the caster context, and defines the cast
 * flow that subclasses hook into through DoRun and the damage methods. Run records the caster
 * side, clears that side's casting flag and calls Prepare to check mana and capture the caster
 * transform. It then spends mana for instant skills and calls DoRun. The side is kept in
 * playerPosition: "left" means left and any other value means right. The helpers pick the matching
 * player manager from it, so these fields reflect whichever side used the instance last.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using I2.Loc;
using UnityEngine;

[Serializable]
public abstract class Skill
{
    public int id;
    public string name;
    public string description = "";
    public string image;
    public float cooldownInSeconds;
    public float manaCost;
    public float castTime;
    public int maxLevel = 4;
    /// <summary>
    /// BurningSword reads this as its level; the other skills shown use GetAbilityLevel.
    /// </summary>
    public int currentLevel;
    public int requiredLevel = 1;
    public string type;
    public Stat playerStat;
    public BasePlayerManager playerManager;
    public float buffLenghtInSeconds;
    public bool isInterrupted;
    public SkillType skillType;
    public DamageType damageType;
    public enum DamageType
    {
        PHYSICAL,
        FIRE,
        WATER,
        EARTH,
        AIR,
        CHAOS
    }
    public GameManager gameManager;
    public Transform casterPlayerTransform;
    public string playerPosition;
    public Dictionary<string, float> statModifiers = new Dictionary<string, float>();
    public enum SkillType
    {
        Attack,
        AoeAttack,
        Dot,
        Heal,
        AoeHeal,
        Hot,
        Buff,
        Debuff,
        Passive,
    }

    // skill effect objects
    protected GameObject effectObjectLeft;
    /// <summary>
    /// Only skills that assign these in their constructor can use the base StartCasting, while
    /// Interrupted checks the particle systems for null.
    /// </summary>
    protected ParticleSystem effectObjectParticleSystemLeft;
    protected SpellProjectile effectObjectSpellProjectileLeft;
    
    protected GameObject effectObjectRight;
    protected ParticleSystem effectObjectParticleSystemRight;
    protected SpellProjectile effectObjectSpellProjectileRight;

    public Skill(GameManager gManager)
    {
        gameManager = gManager;
        // Seeds all seven stat keys with 0, so lookups by these names find an entry.
        statModifiers["strength"] = 0;
        statModifiers["dexterity"] = 0;
        statModifiers["intelligence"] = 0;
        statModifiers["spirit"] = 0;
        statModifiers["constitution"] = 0;
        statModifiers["luck"] = 0;
        statModifiers["defense"] = 0;
    }

    public string GetDescriptionForLevel(int level = 1)
    {
        // description is a format string whose {0} receives the level text, so BasicMeleeAttack at
        // level 2 puts 105% in place of {0}. Stray braces in a description make string.Format
        // throw.
        return string.Format(description, GetModifierDescriptionForLevel(level));
    }
    
    public virtual string GetModifierDescriptionForLevel(int level)
    {
        return "";
    }

    /// <summary>
    /// The ability level comes from the caster side's player manager, keyed by this skill's id.
    /// </summary>
    protected int GetAbilityLevel()
    {
        if (playerPosition == "left")
        {
            return gameManager.leftPlayerManager.GetAbilityLevel(id);
        } 
        else
        {
            return gameManager.rightPlayerManager.GetAbilityLevel(id);
        }
    }

    public Item GetEquippedWeapon()
    {
        if (playerPosition == "left")
        {
            // Any side other than left is treated as right.
            return gameManager.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.LEFT);
        }

        return gameManager.characterSheetManager.GetEquippedWeapon(CharacterSheetManager.PlayerPosition.RIGHT);
    }

    public bool IsSilenced()
    {
        if (playerPosition == "left")
        {
            return gameManager.leftPlayerManager.IsSilenced();
        }
        else
        {
            return gameManager.rightPlayerManager.IsSilenced();
        }
    }
    
    public bool CheckManaRequirement(string playerPosition)
    {
        if (playerPosition == "left")
        {
            // Only mana strictly below the cost fails: 20 mana passes a cost of 20.
            if (gameManager.leftPlayerManager.GetManaPoints() < manaCost)
            {
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough mana!", true));   
                return false;
            }
        } 
        else
        {
            if (gameManager.rightPlayerManager.GetManaPoints() < manaCost)
            {
                gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/Not enough mana!", true));   
                return false;
            }
        }
        return true;
    }

    public bool IsInterrupted()
    {
        // Set by InterruptedByMovement; no method of this class clears it.
        if (isInterrupted) return true;
        return false;
    }

    public void InterruptedByMovement(string playerPosition)
    {
        isInterrupted = true;
        Interrupted(playerPosition);
    }

    public virtual void Interrupted(string playerPosition)
    {
        // Particle systems are null for skills without effect objects, so each is checked before
        // Stop.
        if (playerPosition == "left")
        {
            if (effectObjectParticleSystemLeft != null)
            {
                effectObjectParticleSystemLeft.Stop();
            }
        }
        else
        {
            if (effectObjectParticleSystemRight != null) {
                effectObjectParticleSystemRight.Stop();
            }
        }
        // Posts the interruption line on every call, whichever side was stopped.
        gameManager.AddChatLine(name + " interrupted!");
    }

    public virtual void StartCasting(string playerPosition)
    {
        if (playerPosition == "left")
        {
            // The effect is stopped, moved back to its parent's origin and replayed, so each cast
            // starts fresh at the caster. The projectile is then given this skill and the side.
            effectObjectSpellProjectileLeft.skill = this;
            effectObjectParticleSystemLeft.Stop();
            effectObjectLeft.transform.localPosition = new Vector3(0,0,0);
            effectObjectParticleSystemLeft.Play();
            effectObjectSpellProjectileLeft.StartCasting(playerPosition);
        }
        else
        {
            effectObjectSpellProjectileRight.skill = this;
            effectObjectParticleSystemRight.Stop();
            effectObjectRight.transform.localPosition = new Vector3(0, 0, 0);
            effectObjectParticleSystemRight.Play();
            effectObjectSpellProjectileRight.StartCasting(playerPosition);
        }
    }

    /// <summary>
    /// No-op hooks for projectile skills; this class never calls them itself.
    /// </summary>
    public virtual void SpellReachedTarget(GameObject impactObject, string _playerPosition)
    {}
    
    public virtual void SpellReachedWall(GameObject impactObject, string _playerPosition)
    {}

    /// <summary>
    /// On a failed mana check nothing else here runs and false is returned: no casting sound, and
    /// casterPlayerTransform keeps its earlier value.
    /// </summary>
    public bool Prepare(string playerPosition)
    {
        if (!CheckManaRequirement(playerPosition)) return false;
        if (castTime > 0)
        {
            gameManager.audioManager.PlayerCastingSkill(playerPosition);   
        }
        this.playerPosition = playerPosition;
        if (playerPosition == "left")
        {
            this.casterPlayerTransform = gameManager.leftPlayer.transform;
        }
        else
        {
            this.casterPlayerTransform = gameManager.rightPlayer.transform;
        }
        return true;
    }

    public void UseMana()
    {
        // Free skills return early without calling the player manager.
        if (manaCost == 0) return;
        
        if (playerPosition == "left")
        {
            gameManager.leftPlayerManager.UseMana(manaCost);
        }
        else
        {
            gameManager.rightPlayerManager.UseMana(manaCost);
        }
    }
    
    /// <summary>
    /// Clears the caster's isCasting flag before anything else, then posts the used-ability line
    /// and calls DoRun. An instant skill without the mana for it stops after Prepare; a cast skill
    /// paid when its cast began.
    /// </summary>
    public void Run(string playerPosition)
    {
        // Set before Prepare so the side is recorded even when the mana check fails.
        this.playerPosition = playerPosition;
        if (playerPosition == "left")
        {
            gameManager.leftPlayerManager.isCasting = false;
        }
        else
        {
            gameManager.rightPlayerManager.isCasting = false;
        }
        if (!Prepare(playerPosition) && castTime == 0) return;
        gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/Used x ability", true), name));
        if (castTime == 0)
        {
            UseMana();
        }

        DoRun();
    }

    /// <summary>
    /// Data-only skills do nothing when run.
    /// </summary>
    protected virtual void DoRun()
    {
    }

    public virtual float GetDamage()
    {
        return 0;
    }

    public virtual float GetDamageModifier(float baseDamage)
    {
        return baseDamage;
    }

    public virtual Stat GetStatModifier(Stat baseStat)
    {
        return baseStat;
    }

    public virtual float GetBuffLengthInSeconds()
    {
        return buffLenghtInSeconds;
    }
}
