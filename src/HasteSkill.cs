/*
 * Defines a skill that, unless the caster is silenced, plays its sound and gives the caster's
 * player manager a Haste status effect. The effect's remaining time comes from
 * GetDamageModifierForAbilityLevel, which maps the ability level to 20, 30 or 40. StartCasting is
 * overridden with an empty body.
 */
using System;

[Serializable]
public class HasteSkill : Skill
{
    public HasteSkill(GameManager gameManager) : base(gameManager)
    {
        id = 21;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/HasteSkill");
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/HasteSkillDesc");
        image = "SpellBookPage09_39";
        cooldownInSeconds = 80f;
        type = "attack";
        manaCost = 23f;
        castTime = 0f;
        maxLevel = 3;
    }

    /// <summary>
    /// Levels 0 and 1 give 20, level 2 gives 30, and any other level gives 40.
    /// </summary>
    private int GetDamageModifierForAbilityLevel()
    {
        int abilityLevel = GetAbilityLevel();
        if (abilityLevel <= 1)
        {
            return 20;
        }
        else if (abilityLevel == 2)
        {
            return 30;
        }
        else
        {
            return 40;
        }
    }

    /// <summary>
    /// Levels 0 to 3 show 20, 20, 30 and 40. Any other level, including a negative one, shows 20.
    /// </summary>
    public override string GetModifierDescriptionForLevel(int level)
    {
        if (level == 0)
        {
            return "20";
        }
        else if (level == 1)
        {
            return "20";
        }
        else if (level == 2)
        {
            return "30";
        }
        else if (level == 3)
        {
            return "40";
        }
        else
        {
            return "20";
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

        BaseStatusEffect hasteStatusEffect = new Haste();
        // The integer from the level mapping becomes the effect's remaining time, for example 30
        // at ability level 2.
        hasteStatusEffect.remainingTime = this.GetDamageModifierForAbilityLevel();
        if (playerPosition == "left")
        {
            // The effect is listed on the caster's side before SetToPlayer binds it to that same
            // manager.
            gameManager.leftPlayerManager.activeStatusEffects.Add(hasteStatusEffect);
            hasteStatusEffect.SetToPlayer(gameManager.leftPlayerManager);
        }
        else
        {
            gameManager.rightPlayerManager.activeStatusEffects.Add(hasteStatusEffect);
            hasteStatusEffect.SetToPlayer(gameManager.rightPlayerManager);
        }
    }

    /// <summary>
    /// This empty override replaces the base StartCasting for this skill.
    /// </summary>
    public override void StartCasting(string playerPosition)
    {
    }
}
