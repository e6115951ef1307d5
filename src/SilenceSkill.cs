/*
 * Casts a silence status effect on the enemy nearest the caster. The silence length is picked from
 * the skill's level, and the player is told by floating text when the enemy resists it.
 */
using UnityEngine;

[System.Serializable]
public class SilenceSkill : Skill
{
    public SilenceSkill(GameManager gameManager) : base(gameManager)
    {
        this.id = 19;
        this.name = I2.Loc.LocalizationManager.GetTranslation("Skill/SilenceSkill");
        this.description = I2.Loc.LocalizationManager.GetTranslation("Skill/SilenceSkillDesc");
        this.image = "SGI_38";
        this.cooldownInSeconds = 65;
        this.type = "attack";
        this.manaCost = 15;
        this.castTime = 1;
        this.maxLevel = 3;
    }

    /// <summary>
    /// The returned value becomes the silence's remainingTime, not a damage number. Level 1 gives
    /// 25, 2 gives 30 and 3 gives 45, and any other level, including 0, falls back to 25.
    /// </summary>
    private int GetDamageModifierForAbilityLevel()
    {
        var abilityLevel = GetAbilityLevel();

        if(abilityLevel == 1)
        {
            return 25;
        }
        else if(abilityLevel == 2)
        {
            return 30;
        }
        else if(abilityLevel == 3)
        {
            return 45;
        }
        else
        {
            return 25;
        }
    }

    /// <summary>
    /// Display text matching the values DoRun uses, with level 0 shown as 25 so the unlearned skill
    /// still has a number.
    /// </summary>
    public override string GetModifierDescriptionForLevel(int level)
    {
        if(level == 0)
        {
            return "25";
        }
        else if(level == 1)
        {
            return "25";
        }
        else if(level == 2)
        {
            return "30";
        }
        else if(level == 3)
        {
            return "45";
        }
        else
        {
            return "25";
        }
    }

    protected override void DoRun()
    {
        // A silenced caster gets the message on screen and in chat, and the method returns before
        // the sound plays or any enemy is searched.
        if(IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        gameManager.audioManager.SkillSound(id, this.playerPosition);

        var closestEnemy = gameManager.GetClosestEnemy(this.casterPlayerTransform);

        // With no enemy found nothing more happens, though the sound has already played.
        if(closestEnemy != null)
        {
            var silence = new Silence();

            silence.remainingTime = GetDamageModifierForAbilityLevel();

            // A false result means the enemy did not take the effect; the player then sees the
            // localized resisted label followed by this skill's name.
            var success = closestEnemy.AddNegativeStatusEffect(silence);

            if(!success)
            {
                FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/Resisted") + ": " + I2.Loc.LocalizationManager.GetTranslation("Skill/SilenceSkill"), 1.5f);
            }   
        }    
    }

    public override void StartCasting(string playerPosition)
    {
    }
}
