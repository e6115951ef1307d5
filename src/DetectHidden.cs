/*
 * Defines a buff skill that, when run, attaches a DetectHiddenStatusEffect to the caster's player
 * manager. The effect's duration comes from the ability level rather than from the 70 stored in
 * buffLenghtInSeconds. GetModifierDescriptionForLevel returns the matching numbers as text for
 * display. The skill deals no damage.
 */
using System;
using UnityEngine;

[Serializable]
public class DetectHidden : Skill
{
    public DetectHidden(GameManager gameManager) : base(gameManager)
    {
        id = 16;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/DetectHidden");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/DetectHiddenDesc");
        image = "SpellBook01_01";
        cooldownInSeconds = 150;
        type = "buff";
        manaCost = 60;
        castTime = 0;
        buffLenghtInSeconds = 70;
        skillType = Skill.SkillType.Buff;
        requiredLevel = 7;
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

        // The effect is added to the caster side's active list and then bound to that same player
        // manager, so the casting side decides which player gets it.
        BaseStatusEffect statusEffect = new DetectHiddenStatusEffect();
        statusEffect.remainingTime = this.GetBuffLengthInSeconds();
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

    /// <summary>
    /// This override means any caller asking for the duration gets the level-based value, for
    /// example 90 seconds at level 2.
    /// </summary>
    public override float GetBuffLengthInSeconds()
    {
        return GetBuffLength();
    }

    /// <summary>
    /// Mirrors GetBuffLength as strings: 70 for levels 0 and 1, 90 for level 2, 130 for level 3,
    /// and 150 for level 4 and above.
    /// </summary>
    public override string GetModifierDescriptionForLevel(int level)
    {
        if (level == 0)
        {
            return "70";
        }
        else if (level == 1)
        {
            return "70";
        }
        else if (level == 2)
        {
            return "90";
        }
        else if (level == 3)
        {
            return "130";
        }
        else
        {
            return "150";
        }
    }

    private float GetBuffLength()
    {
        int abilityLevel = GetAbilityLevel();
        // Level 0 gives the level 1 value; any level above 3 falls through to 150.
        if (abilityLevel <= 1)
        {
            return 70;
        }
        else if (abilityLevel == 2)
        {
            return 90;
        }
        else if (abilityLevel == 3)
        {
            return 130;
        }
        else
        {
            return 150;
        }
    }

    public override float GetDamage()
    {
        return 0;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return 0;
    }
}
