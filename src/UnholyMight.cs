/*
 * A self-buff that, when cast, attaches a 15-second damage status effect to the caster's side. The
 * effect's percentage is read from a per-level table. The same table also scales damage through
 * GetDamageModifier and builds the description text.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class UnholyMight : Skill
{
    /// <summary>
    /// Keys 0 to 8 map ability level to a damage factor, and level 0 holds the same 0.50 as level
    /// 1. Any level outside 0 to 8 has no key, so the indexer throws KeyNotFoundException.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();

    public UnholyMight(GameManager gameManager) : base(gameManager)
    {
        this.id = 11;
        this.name = I2.Loc.LocalizationManager.GetTranslation("Skill/UnholyMight");
        this.description = I2.Loc.LocalizationManager.GetTranslation("Skill/UnholyMightDesc");
        this.image = "icon_64x64_56";
        this.cooldownInSeconds = 55;
        this.type = "buff";
        this.manaCost = 16;
        this.castTime = 0;
        this.buffLenghtInSeconds = 15;
        this.skillType = SkillType.Buff;
        this.requiredLevel = 1;
        this.maxLevel = 8;

        modifiersForLevel.Add(0, 0.50f);
        modifiersForLevel.Add(1, 0.50f);
        modifiersForLevel.Add(2, 0.55f);
        modifiersForLevel.Add(3, 0.60f);
        modifiersForLevel.Add(4, 0.65f);
        modifiersForLevel.Add(5, 0.70f);
        modifiersForLevel.Add(6, 0.74f);
        modifiersForLevel.Add(7, 0.76f);
        modifiersForLevel.Add(8, 0.80f);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Shows the factor times 100 with a percent sign; for example, level 8 turns 0.80 into
        // 80%.
        return (modifiersForLevel[level]*100f) + "%";
    }

    protected override void DoRun()
    {
        if(IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        gameManager.audioManager.SkillSound(id, this.playerPosition);

        var unholyBuff = new UnholyMightStatusEffect();
        unholyBuff.remainingTime = buffLenghtInSeconds;

        unholyBuff.damageAmountPercentage = GetDamageModifierForLevel(GetAbilityLevel());

        // Any position other than "left" sends the buff to the right player.
        if (this.playerPosition == "left")
        {
            gameManager.leftPlayerManager.activeStatusEffects.Add(unholyBuff);
            unholyBuff.SetToPlayer(gameManager.leftPlayerManager);
        } else {
            gameManager.rightPlayerManager.activeStatusEffects.Add(unholyBuff);
            unholyBuff.SetToPlayer(gameManager.rightPlayerManager);
        }
    }

    private float GetDamageModifierForLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    public override float GetDamageModifier(float baseDamage)
    {
        // Scales the given damage by the level factor; for example, base 100 at level 2 gives 55.
        return baseDamage * GetDamageModifierForLevel(GetAbilityLevel());
    }

    public override float GetDamage()
    {
        return 0;
    }
}
