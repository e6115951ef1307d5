/*
 * Defines a buff skill that stores power and dexterity modifiers of 0.3 each in statModifiers,
 * with a 10-second buff length. Running it only checks for silence and plays the skill sound, and
 * it deals no damage.
 */
using System;

[Serializable]
public class Defy : Skill
{
    public Defy(GameManager gameManager) : base(gameManager)
    {
        id = 5;
        name = "Defy";
        description = "+30% power, +20% dexterity";
        image = "skill_atlas_72";
        cooldownInSeconds = 30;
        manaCost = 10;
        castTime = 0;
        buffLenghtInSeconds = 10;
        skillType = Skill.SkillType.Buff;
        statModifiers["power"] = 0.3f;
        statModifiers["dexterity"] = 0.3f;
    }

    protected override void DoRun()
    {
        // When the caster is silenced, the cast is refused with a floating message and a chat
        // line, and no sound plays.
        if (this.IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        gameManager.audioManager.SkillSound(id, playerPosition);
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
