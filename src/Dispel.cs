/*
 * Defines a skill that, unless the caster is silenced, plays its sound and passes a level-based
 * count to DispelCasted on the caster's player manager. GetModifierDescriptionForLevel shows the
 * same counts as text.
 */
using System;
using UnityEngine;

[Serializable]
public class Dispel : Skill
{
    public Dispel(GameManager gameManager) : base(gameManager)
    {
        id = 18;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/Dispel");
        image = "violet_21";
        cooldownInSeconds = 15;
        type = "attack";
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/DispelDesc");
        manaCost = 30;
        maxLevel = 3;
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
        if (playerPosition == "left")
        {
            // Only the caster's own side is called. The count is read at cast time, so a level
            // change takes effect on the next cast.
            gameManager.leftPlayerManager.DispelCasted(this.GetRemoveAmountForLevel());
        }
        else
        {
            gameManager.rightPlayerManager.DispelCasted(this.GetRemoveAmountForLevel());
        }
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        if (level == 0)
        {
            return "1";
        }
        else if (level == 1)
        {
            return "1";
        }
        else if (level == 2)
        {
            return "2";
        }
        else
        {
            return "3";
        }
    }

    /// <summary>
    /// Maps ability level to a count: 1 at levels 0 and 1, 2 at level 2, and 3 at level 3 or any
    /// higher level.
    /// </summary>
    private int GetRemoveAmountForLevel()
    {
        int abilityLevel = GetAbilityLevel();
        // Level 0 removes 1, as its description shows.
        if (abilityLevel <= 1)
        {
            return 1;
        }
        else if (abilityLevel == 2)
        {
            return 2;
        }
        else
        {
            return 3;
        }
    }
}
