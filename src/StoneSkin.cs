/*
 * A 30-second defense buff whose strength scales with ability level. Casting only plays its sound.
 * The effect is applied through GetStatModifier, which scales the calculated defense.
 */
using System;
using UnityEngine;

[System.Serializable]
public class StoneSkin : Skill
{
    public StoneSkin(GameManager gameManager) : base(gameManager)
    {
        this.id = 17;
        this.name = "TODO!!! Stone Skin";
        this.description = "Buff. +<color=#ff3300ff>{0}</color>% defense for 30 seconds.";
        this.image = "skill_atlas_125";
        this.cooldownInSeconds = 120;
        this.type = "buff";
        this.manaCost = 30;
        this.castTime = 0;
        this.buffLenghtInSeconds = 30;
        this.skillType = SkillType.Buff;
        this.requiredLevel = 1;
    }

    /// <summary>
    /// Levels 1 to 3 have their own text; every other level, including 0 and anything above 3,
    /// shows 150%.
    /// </summary>
    public override string GetModifierDescriptionForLevel(int level)
    {
        if (level == 1)
        {
            return "70%";
        }
        else if (level == 2)
        {
            return "90%";
        }
        else if (level == 3)
        {
            return "120%";
        }
        else
        {
            return "150%";
        }
    }

    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, this.playerPosition);
    }

    /// <summary>
    /// Same table as the description in fractional form; for example, level 2 gives 0.90 and level
    /// 0 falls through to 1.50.
    /// </summary>
    private float GetDefenseModifierForLevel()
    {
        int additionalLevel = GetAbilityLevel();

        if (additionalLevel == 1)
        {
            return 0.70f;
        }
        else if (additionalLevel == 2)
        {
            return 0.90f;
        }
        else if (additionalLevel == 3)
        {
            return 1.20f;
        }
        else
        {
            return 1.50f;
        }
    }

    public override float GetDamage()
    {
        return 0;
    }

    public override Stat GetStatModifier(Stat baseStat)
    {
        // The factor is recorded under the defense key first. Defense is then replaced by
        // calculatedDefense times the factor, truncated toward zero, so 50 at level 2 becomes 45.
        statModifiers["defense"] = GetDefenseModifierForLevel();

        baseStat.defense = (int)(baseStat.calculatedDefense * GetDefenseModifierForLevel());

        return baseStat;
    }
}
