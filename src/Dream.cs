/*
 * Defines a passive skill with a luck modifier of 1.3 in statModifiers, no mana cost and no
 * cooldown, available from required level 3. Running it does nothing beyond the silence check, and
 * it deals no damage.
 */
using System;

[Serializable]
public class Dream : Skill
{
    public Dream(GameManager gameManager) : base(gameManager)
    {
        id = 6;
        name = "Dream";
        description = "+30% to luck. Passive ability.";
        image = "skill_atlas_2";
        cooldownInSeconds = 0;
        manaCost = 0;
        castTime = 0;
        buffLenghtInSeconds = 0;
        skillType = Skill.SkillType.Passive;
        statModifiers["luck"] = 1.3f;
        requiredLevel = 3;
    }

    protected override void DoRun()
    {
        // A silenced cast only shows the message, and an unsilenced cast does nothing further
        // either.
        if (this.IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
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
