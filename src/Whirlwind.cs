/*
 * An area melee attack that needs an equipped weapon. After the weapon and silence checks it
 * replays the arc effect for its side and plays its sound. It then passes its damage to the game
 * manager's all-enemies-in-range call, with 4 as the last argument. Damage combines the weapon's
 * maximum, a per-level factor, a share of power and the caster's additional-damage status effects.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Whirlwind : Skill
{
    /// <summary>
    /// Levels 0 to 8 map to a weapon damage factor, with 0 equal to level 1 at 1.30; any other
    /// level has no key and makes the lookup throw.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();

    public Whirlwind(GameManager gameManager) : base(gameManager)
    {
        this.id = 12;
        this.name = I2.Loc.LocalizationManager.GetTranslation("Skill/Whirlwind");
        this.description = I2.Loc.LocalizationManager.GetTranslation("Skill/WhirlwindDesc");
        this.image = "icon_64x64_106";
        this.cooldownInSeconds = 19;
        this.type = "aoe_attack";
        this.manaCost = 5;
        this.castTime = 0;
        this.maxLevel = 8;
        modifiersForLevel.Add(0, 1.30f);
        modifiersForLevel.Add(1, 1.30f);
        modifiersForLevel.Add(2, 1.40f);
        modifiersForLevel.Add(3, 1.50f);
        modifiersForLevel.Add(4, 1.60f);
        modifiersForLevel.Add(5, 1.65f);
        modifiersForLevel.Add(6, 1.68f);
        modifiersForLevel.Add(7, 1.73f);
        modifiersForLevel.Add(8, 1.80f);
    }

    protected override void DoRun()
    {
        // Checked first because GetDamage reads the weapon's damageMax and cannot work without
        // one.
        if (GetEquippedWeapon() == null)
        {
            gameManager.AddChatLine("No weapon equipped!");
            return;
        }

        if (IsSilenced())
        {
            FloatingTextManager.instance.ShowText(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"), 1.5f);
            gameManager.AddChatLine(I2.Loc.LocalizationManager.GetTranslation("Dynamic/You are silenced!"));
            return;
        }

        GameObject basicMeleeAttackEffect;

        if (this.playerPosition == "left")
        {
            // The arc effect is looked up by its scene object name on every cast, with one object
            // for each side.
            basicMeleeAttackEffect = GameObject.Find("Arc_180Left").gameObject;
        }
        else
        {
            basicMeleeAttackEffect = GameObject.Find("Arc_180Right").gameObject;
        }

        basicMeleeAttackEffect.GetComponent<BasicMeleeAttackEffect>().Restart();

        gameManager.audioManager.SkillSound(id, this.playerPosition);
        gameManager.DealDamageToAllEnemiesInRange(GetDamage(), this, 4);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100f) + "%";
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    public override float GetDamage()
    {
        var weapon = GetEquippedWeapon();
        // For example, damageMax 20 at level 2 gives 20 × 1.40 = 28, and 50 power × 0.06 adds 3,
        // so the result is 31 before status effects.
        var baseDamage = weapon.damageMax * GetDamageModifierForAbilityLevel(GetAbilityLevel()) + (this.playerStat.power * 0.06f);
        var statusEffectModifier = 0f;
        if(this.playerPosition == "left")
        {
            statusEffectModifier = GameManager.instance.leftPlayerManager.GetAdditionalDamageStatusEffectAmount();
        }
        else
        {
            statusEffectModifier = GameManager.instance.rightPlayerManager.GetAdditionalDamageStatusEffectAmount();
        }

        // The status amount works as a fraction added on top; for example, 0.5 turns 31 into 46.5.
        return baseDamage + baseDamage * statusEffectModifier;
    }
}
