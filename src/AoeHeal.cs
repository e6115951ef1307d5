/*
 * Defines the area heal. When it runs, it heals every player by the caster's calculated power
 * times a per-level fraction, then stops the particle globe on the caster's side. Its constructor
 * binds left and right effect objects found by scene name, and the base class's StartCasting and
 * Interrupted then drive them.
 */
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

[System.Serializable]
public class AoeHeal : Skill
{
    /// <summary>
    /// Heal fraction per ability level, with keys 0 through 8. Level 0 shares level 1's value, and
    /// any other key throws KeyNotFoundException on lookup.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new ();

    public AoeHeal(GameManager gameManager) : base(gameManager)
    {
        this.id = 2;
        this.name = LocalizationManager.GetTranslation("Skill/AoeHeal");
        this.image = "icon_64x64_137";
        this.cooldownInSeconds = 55;
        this.type = "aoe_heal";
        this.manaCost = 20;
        this.castTime = 3.5f;
        this.requiredLevel = 1;
        this.description = LocalizationManager.GetTranslation("Skill/AoeHealDesc");
        // GameObject.Find returns null when no object has this name, so both globes must exist in
        // the scene when the skill is built or GetComponent throws.
        this.effectObjectLeft = GameObject.Find("SubShield01_heal_globe_left");
        this.effectObjectParticleSystemLeft = this.effectObjectLeft.GetComponent<ParticleSystem>();
        this.effectObjectSpellProjectileLeft = this.effectObjectLeft.GetComponent<SpellProjectile>();
        this.effectObjectRight = GameObject.Find("SubShield01_heal_globe_right");
        this.effectObjectParticleSystemRight = this.effectObjectRight.GetComponent<ParticleSystem>();
        this.effectObjectSpellProjectileRight = this.effectObjectRight.GetComponent<SpellProjectile>();
        this.maxLevel = 8;

        this.modifiersForLevel.Add(0, 0.5f);
        this.modifiersForLevel.Add(1, 0.5f);
        this.modifiersForLevel.Add(2, 0.55f);
        this.modifiersForLevel.Add(3, 0.60f);
        this.modifiersForLevel.Add(4, 0.65f);
        this.modifiersForLevel.Add(5, 0.7f);
        this.modifiersForLevel.Add(6, 0.73f);
        this.modifiersForLevel.Add(7, 0.76f);
        this.modifiersForLevel.Add(8, 0.8f);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        // Level 2 gives 0.55 * 100, shown as 55%.
        return (modifiersForLevel[level] * 100) + "%";
    }

    protected override void DoRun()
    {
        // The heal is the caster's calculatedPower times the level fraction: calculatedPower 200
        // at ability level 3 heals each player for 200 * 0.60 = 120.
        gameManager.audioManager.SkillSound(id, playerPosition);
        // don't pass caller, to also heal him / her
        gameManager.HealAllPlayer(playerStat.calculatedPower * GetHealAmountForLevel(GetAbilityLevel()));
        // Stops only the caster's side, which StartCasting started when the cast began.
        if (playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop();
        }
        else 
        {
            effectObjectParticleSystemRight.Stop();
        }
    }

    private float GetHealAmountForLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    public override float GetDamage()
    {
        return 0;
    }

    public override float GetDamageModifier(float baseDamage)
    {
        return baseDamage;
    }
}
