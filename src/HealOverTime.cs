/*
 * Defines a heal-over-time buff. When run unsilenced, it creates a HOT status effect lasting
 * buffLenghtInSeconds (30 seconds), sets its amount to the caster's calculated spirit times a
 * per-level fraction, and attaches it to the caster's player manager. The same fraction table
 * feeds the percentage shown by GetModifierDescriptionForLevel. Direct damage is 0, and
 * StartCasting does nothing.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HealOverTime : Skill
{
    /// <summary>
    /// Fractions of calculated spirit for each ability level from 0 to 8. Levels 0 and 1 share
    /// 0.01, and any level outside the table throws on lookup.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();

    public HealOverTime(GameManager gameManager) : base(gameManager)
    {
        id = 8;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/HealOverTime");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/HealOverTimeDesc");
        image = "SpellBook01_40";
        cooldownInSeconds = 240;
        type = "buff";
        manaCost = 45;
        castTime = 1.2f;
        buffLenghtInSeconds = 30;
        skillType = Skill.SkillType.Buff;
        requiredLevel = 7;

        maxLevel = 8;
        modifiersForLevel.Add(0, 0.01f);
        modifiersForLevel.Add(1, 0.01f);
        modifiersForLevel.Add(2, 0.02f);
        modifiersForLevel.Add(3, 0.03f);
        modifiersForLevel.Add(4, 0.04f);
        modifiersForLevel.Add(5, 0.045f);
        modifiersForLevel.Add(6, 0.05f);
        modifiersForLevel.Add(7, 0.055f);
        modifiersForLevel.Add(8, 0.06f);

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

        BaseStatusEffect statusEffect = new HOT();
        statusEffect.remainingTime = this.buffLenghtInSeconds;
        // The amount is fixed at cast time. For example, calculatedSpirit 200 at level 4 gives 200
        // × 0.04 = 8, which is stored in the effect's damageAmount field.
        statusEffect.damageAmount = playerStat.calculatedSpirit * GetHealAmountForLevel(GetAbilityLevel());
        if (playerPosition == "left")
        {
            gameManager.leftPlayerManager.activeStatusEffects.Add(statusEffect);
            statusEffect.SetToPlayer(gameManager.leftPlayerManager);
        }
        else
        {
            gameManager.rightPlayerManager.activeStatusEffects.Add(statusEffect);
            statusEffect.SetToPlayer(gameManager.rightPlayerManager);
        }
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Level 5's fraction of 0.045 is scaled by 100 and shown as a 4.5 percent value.
        return (modifiersForLevel[level] * 100) + "%";
    }

    private float GetHealAmountForLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return 0;
    }

    public override float GetDamage()
    {
        return 0;
    }

    public override void StartCasting(string playerPosition)
    {
    }
}
