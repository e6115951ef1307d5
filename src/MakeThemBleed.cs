/*
 * Defines an attack that, unless the caster is silenced, deals weapon-based damage to the closest
 * enemy in range of the caster and then tries to add a Bleeding status effect to the closest
 * enemy. Damage scales the weapon's maximum damage by a level-based factor, adds a power bonus,
 * and is raised by the caster side's additional-damage status amount.
 * GetModifierDescriptionForLevel shows the same factors as percentages, and StartCasting does
 * nothing.
 */
using System;

[Serializable]
public class MakeThemBleed : Skill
{
    public MakeThemBleed(GameManager gameManager) : base(gameManager)
    {
        id = 10;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/MakeThemBleed");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/MakeThemBleedDesc");
        image = "red_14";
        cooldownInSeconds = 55;
        type = "attack";
        manaCost = 35;
        castTime = 1;
    }

    /// <summary>
    /// Factors are 0.9 up to level 1, 0.95 at level 2, 1.1 at level 3, 1.2 at level 4, and 1.3 at
    /// level 5 or any higher level.
    /// </summary>
    private float GetDamageModifierForAbilityLevel()
    {
        int abilityLevel = GetAbilityLevel();
        // Level 0 gives the level 1 value, as its description shows.
        if (abilityLevel <= 1)
        {
            return 0.9f;
        }
        else if (abilityLevel == 2)
        {
            return 0.95f;
        }
        else if (abilityLevel == 3)
        {
            return 1.1f;
        }
        else if (abilityLevel == 4)
        {
            return 1.2f;
        }
        else
        {
            return 1.3f;
        }
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        if (level == 0)
        {
            return "90%";
        }
        else if (level == 1)
        {
            return "90%";
        }
        else if (level == 2)
        {
            return "95%";
        }
        else if (level == 3)
        {
            return "110%";
        }
        else if (level == 4)
        {
            return "120%";
        }
        else
        {
            return "130%";
        }
    }

    protected override void DoRun()
    {
        if (this.IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        gameManager.audioManager.SkillSound(id, playerPosition);
        // The hit and the bleed each look up the closest enemy separately, both measured from
        // casterPlayerTransform.
        gameManager.DealDamageToClosestEnemyInRange(GetDamage(), casterPlayerTransform, this, false);
        BaseEnemy closestEnemy = gameManager.GetClosestEnemy(casterPlayerTransform);
        if (closestEnemy != null && this.GetEquippedWeapon() != null)
        {
            // GetDamage returns 0 when no weapon is equipped, and then no bleed is applied either.
            Item weapon = this.GetEquippedWeapon();
            BaseStatusEffect statusEffect = new Bleeding();
            // Bleed strength is the weapon's minimum damage divided by 6.5, so a minimum of 13
            // gives 2.
            statusEffect.damageAmount = weapon.damageMin / 6.5f;
            // AddNegativeStatusEffect reports whether the enemy accepted the effect. A refusal
            // shows a resisted message instead.
            var applied = closestEnemy.AddNegativeStatusEffect(statusEffect);
            if (!applied)
                FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Resisted") + ": " + I2.Loc.LocalizationManager.GetTranslation("Skill/MakeThemBleed"), 1.5f);
        }
    }

    public override float GetDamage()
    {
        Item itemEquipped = GetEquippedWeapon();
        if (itemEquipped != null)
        {
            // Damage = Weapon Max damage + Power mod on damage
            float damageAmount = (itemEquipped.damageMax * GetDamageModifierForAbilityLevel()) + (playerStat.power * 0.06f);
            // Example: damageMax 20 at level 3 gives 22, plus power 50 × 0.06 = 3, for 25. An
            // additional amount of 0.2 then adds 25 × 0.2 = 5, so the method returns 30.
            float additionalDamage = 0;
            if (playerPosition == "left")
            {
                additionalDamage = GameManager.instance.leftPlayerManager.GetAdditionalDamageStatusEffectAmount();
            }
            else
            {
                additionalDamage = GameManager.instance.rightPlayerManager.GetAdditionalDamageStatusEffectAmount();
            }
            return damageAmount + (damageAmount * additionalDamage);
        }
        return 0;
    }

    public override void StartCasting(string playerPosition)
    {
    }
}
