/*
 * Blind debuff: unless the caster is silenced, it applies a Blind status to the closest enemy for
 * a time set by ability level, and reports when the enemy resists. It deals no damage and skips
 * the base casting visuals.
 */
using I2.Loc;
using UnityEngine;

[System.Serializable]
public class BlindSkill : Skill
{
    public BlindSkill(GameManager gameManager) : base(gameManager)
    {
        this.id = 20;
        this.name = LocalizationManager.GetTranslation("Skill/BlindSkill");
        this.description = LocalizationManager.GetTranslation("Skill/BlindSkillDesc");
        this.image = "SpellBook07_04";
        this.cooldownInSeconds = 75.0f;
        this.type = "attack";
        this.manaCost = 35;
        this.castTime = 1.0f;
        this.maxLevel = 3;
    }

    /// <summary>
    /// Returns the blind's remaining time: 25, 35 or 45 for levels 1 to 3, and 25 for any other
    /// level, including 0.
    /// </summary>
    private int GetDamageModifierForAbilityLevel()
    {
        int abilityLevel = this.GetAbilityLevel();
        if (abilityLevel == 1)
        {
            return 25;
        }
        else if (abilityLevel == 2)
        {
            return 35;
        }
        else if (abilityLevel == 3)
        {
            return 45;
        }

        return 25;
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Gives the same values as GetDamageModifierForAbilityLevel, as text for the description.
        if (level == 0)
        {
            return "25";
        } else if (level == 1)
        {
            return "25";
        } else if (level == 2)
        {
            return "35";
        }

        else if (level == 3)
        {
            return "45";
        }
        return "25";
    }

    protected override void DoRun()
    {
        if (IsSilenced())
        {
            FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/You are silenced!", true), 1.5f);
            gameManager.AddChatLine(LocalizationManager.GetTranslation("Dynamic/You are silenced!", true));
            return;
        }
        gameManager.audioManager.SkillSound(id, playerPosition);
        BaseEnemy enemy = gameManager.GetClosestEnemy(casterPlayerTransform);

        if (enemy != null)
        {
            BaseStatusEffect blind = new Blind();
            blind.remainingTime = GetDamageModifierForAbilityLevel();
            // A false return means the status was not applied, which is shown as a resisted
            // message.
            if (!enemy.AddNegativeStatusEffect(blind))
            {                
                FloatingTextManager.instance.ShowText(LocalizationManager.GetTranslation("Dynamic/Resisted", true) + ": " + LocalizationManager.GetTranslation("Skill/BlindSkill", true), 1.5f);
            }
        }
    }

    public override float GetDamage()
    {
        return 0;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return baseDamage;
    }

    /// <summary>
    /// Empty override, because the base version would use effect objects this skill never assigns.
    /// </summary>
    public override void StartCasting(string playerPosition)
    {
    }
}
