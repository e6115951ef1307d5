/*
 * Implements the default weapon attack, which needs an equipped weapon and replays a sword-arc
 * effect on the caster's side. It then rolls to hit and to crit before dealing damage to the
 * closest enemy in range. Hit chance drops from certain to one in ten when the caster is blinded,
 * and a crit scales damage by the caster's critical damage percentage. Damage is a weapon roll
 * scaled by the per-level modifier plus a share of power, raised by the additional-damage status
 * effect and halved when weakened.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class BasicMeleeAttack : Skill
{
    /// <summary>
    /// Weapon damage multiplier per ability level, with keys 0 through 8; a missing key throws on
    /// lookup.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new ();
    public BasicMeleeAttack(GameManager gameManager) : base(gameManager)
    {
        this.id = 1;
        this.name = LocalizationManager.GetTranslation("Skill/BasicMeleeAttack");
        this.image = "SpellBookPage09_38";
        this.cooldownInSeconds = 2.2f;
        this.type = "attack";
        this.manaCost = 0;
        this.damageType = DamageType.PHYSICAL;
        this.requiredLevel = 1;
        this.description = LocalizationManager.GetTranslation("Skill/BasicMeleeAttackDesc");
        this.maxLevel = 8;

        this.modifiersForLevel.Add(0, 1f);
        this.modifiersForLevel.Add(1, 1f);
        this.modifiersForLevel.Add(2, 1.05f);
        this.modifiersForLevel.Add(3, 1.10f);
        this.modifiersForLevel.Add(4, 1.20f);
        this.modifiersForLevel.Add(5, 1.25f);
        this.modifiersForLevel.Add(6, 1.28f);
        this.modifiersForLevel.Add(7, 1.31f);
        this.modifiersForLevel.Add(8, 1.35f);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100) + "%";
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    protected override void DoRun()
    {
        // GetDamage reads the weapon's damage range, so the attack stops here with a chat line and
        // no effect when none is equipped.
        if (this.GetEquippedWeapon() == null)
        {
            gameManager.AddChatLine("No weapon equipped!");
            return;
        }

        GameObject basicMeleeAttackEffectGo;
        if (playerPosition == "left")
        {
            // Find returns null for a missing name, and reading .gameObject on it then throws.
            basicMeleeAttackEffectGo = GameObject.Find("Arc_180Left").gameObject;
        }
        else
        {
            basicMeleeAttackEffectGo = GameObject.Find("Arc_180Right").gameObject;
        }
        basicMeleeAttackEffectGo.GetComponent<BasicMeleeAttackEffect>().Restart();
        
        if (IsHit())
        {
            float damage = GetDamage();
            bool critical = IsCritical();
            if (critical)
            {
                // Damage scales by the percentage taken as a fraction: 150 turns 20 damage into
                // 30.
                damage *= GetCriticalHitDamageInPercentage() / 100;
            }
 
            // A true result picks the hit sound, false the no-hit sound.
            if (gameManager.DealDamageToClosestEnemyInRange(damage, casterPlayerTransform, this, critical))
            {
                gameManager.audioManager.PlayerBasicAttack(playerPosition);
            } 
            else
            {
                gameManager.audioManager.PlayerBasicAttackNoHit(playerPosition);
            }
        }
        else
        {
            gameManager.audioManager.PlayerBasicAttackNoHit(playerPosition);
            gameManager.AddChatLine(string.Format(LocalizationManager.GetTranslation("Dynamic/X missed", true), playerStat.name));
        }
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

    private bool IsCritical()
    {
        float critChance = 0;
        if (playerPosition == "left")
        {
            critChance = gameManager.leftPlayerManager.GetCriticalHitChance();
        }
        else
        {
            critChance = gameManager.rightPlayerManager.GetCriticalHitChance();
        }
        
        // Range(1, 101) yields an integer from 1 to 100. A chance of 25 crits on 25 of those
        // values, 0 never crits, and 100 or more always does.
        if (UnityEngine.Random.Range(1, 101) <= critChance)
        {
            return true;
        }

        return false;
    }

    public bool IsHit()
    {
        // Range(0, 100) yields 0 to 99, so a chance of 100 always hits and a chance of 10 hits on
        // 10 of the 100 values.
        if (UnityEngine.Random.Range(0, 100) < GetChanceToHit())
        {
            return true;
        }

        return false;
    }

    public float GetChanceToHit()
    {
        if (playerPosition == "left")
        {
            if (GameManager.instance.leftPlayerManager.IsBlinded()) return 10f;
            return 100f;
        }
        else
        {
            if (GameManager.instance.rightPlayerManager.IsBlinded()) return 10f;
            return 100f;
        }
    }

    public override float GetDamage()
    {
        Item weapon = this.GetEquippedWeapon();
        // Example: a roll of 10 at level 2 gives 10 * 1.05 = 10.5, and power 50 adds 4 for 14.5.
        // An additional-damage amount of 0.2 raises that to 17.4, and weakness halves it to 8.7.
        float damage = UnityEngine.Random.Range(weapon.damageMin, weapon.damageMax);
        damage *= this.GetDamageModifierForAbilityLevel(this.GetAbilityLevel());
        damage += (playerStat.power * 0.08f);
        
        float additionalDamageAmount;
        if (playerPosition == "left")
        {
            additionalDamageAmount = GameManager.instance.leftPlayerManager.GetAdditionalDamageStatusEffectAmount();
        }
        else
        {
            additionalDamageAmount = GameManager.instance.rightPlayerManager.GetAdditionalDamageStatusEffectAmount();
        }
        // The additional-damage amount is a fraction of the current damage, so 0.2 adds 20%.
        damage += damage * additionalDamageAmount;
        
        if ((playerPosition == "left" && GameManager.instance.leftPlayerManager.IsWeaked()) ||
            (playerPosition == "right" && GameManager.instance.rightPlayerManager.IsWeaked()))
        {
            damage -= (damage * 0.5f);
        }
        if (PMT.hack2) return damage*1000 + additionalDamageAmount;
        return damage + additionalDamageAmount;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return baseDamage;
    }
}
