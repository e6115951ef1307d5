/*
 * Heavy weapon strike. Like the basic melee attack, it needs a weapon and replays the caster's arc
 * effect, but it has no hit roll and always deals damage flagged as critical to the closest enemy
 * in range. Its damage is a weapon roll times a larger per-level multiplier, plus a share of
 * power, raised by the additional-damage status effect.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

[System.Serializable]
public class BrutalStrike : Skill
{
    /// <summary>
    /// Weapon damage multiplier per ability level, from 2.0 at levels 0 and 1 up to 3.0 at level 8;
    /// other keys throw on lookup.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new ();
    public BrutalStrike(GameManager gameManager) : base(gameManager)
    {
        this.id = 3;
        this.name = LocalizationManager.GetTranslation("Skill/BrutalStrike");
        this.image = "SpellBook01_67";
        this.cooldownInSeconds = 41f;
        this.type = "attack";
        this.description = LocalizationManager.GetTranslation("Skill/BrutalStrikeDesc");
        this.manaCost = 0;
        this.maxLevel = 8;

        this.modifiersForLevel.Add(0, 2.0f);
        this.modifiersForLevel.Add(1, 2.0f);
        this.modifiersForLevel.Add(2, 2.20f);
        this.modifiersForLevel.Add(3, 2.40f);
        this.modifiersForLevel.Add(4, 2.50f);
        this.modifiersForLevel.Add(5, 2.62f);
        this.modifiersForLevel.Add(6, 2.75f);
        this.modifiersForLevel.Add(7, 2.90f);
        this.modifiersForLevel.Add(8, 3f);
    }

    protected override void DoRun()
    {
        // GetDamage reads the weapon's damage range, so the strike stops here when none is
        // equipped.
        if (this.GetEquippedWeapon() == null)
        {
            gameManager.AddChatLine("No weapon equipped!");
            return;
        }

        GameObject basicMeleeAttackEffectGo;
        if (playerPosition == "left")
        {
            // Find returns null for a missing name, and .gameObject on it then throws.
            basicMeleeAttackEffectGo = GameObject.Find("Arc_180Left").gameObject;
        }
        else
        {
            basicMeleeAttackEffectGo = GameObject.Find("Arc_180Right").gameObject;
        }
        
        basicMeleeAttackEffectGo.GetComponent<BasicMeleeAttackEffect>().Restart();
        gameManager.audioManager.SkillSound(id, playerPosition);
        float damage = GetDamage();
        float critChance = GetCriticalHitDamageInPercentage() / 100;
        // The damage passed here comes from its own GetDamage call and is flagged critical on
        // every use.
        gameManager.DealDamageToClosestEnemyInRange(GetDamage(), casterPlayerTransform, this, true);
    }

    private float GetCriticalHitDamageInPercentage()
    {
        float critChance;
        if (playerPosition == "left")
        {
            critChance = gameManager.leftPlayerManager.GetCriticalHitDamageInPercentage();
        }
        else
        {
            critChance = gameManager.rightPlayerManager.GetCriticalHitDamageInPercentage();
        }

        return critChance;
    }
    
    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100) + "%";
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    public override float GetDamage()
    {
        Item weapon = this.GetEquippedWeapon();
        // Example: a roll of 10 at level 3 gives 24, and power 50 adds 4 for 28. An
        // additional-damage amount of 0.25 then makes 35.
        float damage = UnityEngine.Random.Range(weapon.damageMin, weapon.damageMax);
        damage *= this.GetDamageModifierForAbilityLevel(this.GetAbilityLevel());
        damage += (playerStat.power * 0.08f);

        float additionalDamageAmount = 0;
        if (playerPosition == "left")
        {
            additionalDamageAmount = GameManager.instance.leftPlayerManager.GetAdditionalDamageStatusEffectAmount();
        }
        else
        {
            additionalDamageAmount = GameManager.instance.rightPlayerManager.GetAdditionalDamageStatusEffectAmount();
        }
        // The additional-damage amount raises damage by that fraction, and no weakness reduction
        // follows.
        damage += (damage * additionalDamageAmount);
        
        return damage;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return baseDamage;
    }
}
