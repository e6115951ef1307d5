/*
 * Defines a fire area skill that launches a projectile from the caster's side and, on arrival,
 * stops its particles and damages all enemies in range of the impact point. The constructor caches
 * one scene object per side with its particle system and SpellProjectile. The projectile then
 * calls SpellReachedTarget or SpellReachedWall. A wall carrying a BreakableWoodWall is broken
 * before the blast. Damage scales the weapon's minimum damage by a per-level multiplier and adds a
 * spirit bonus.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class Fireball : Skill
{
    private Transform baseTransform;
    /// <summary>
    /// Multiplier for each ability level from 0 to 8, with levels 0 and 1 equal; looking up any
    /// other key throws.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();

    public Fireball(GameManager gameManager) : base(gameManager)
    {
        id = 7;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/Fireball");
        image = "red_16";
        cooldownInSeconds = 35;
        type = "aoe_attack";
        manaCost = 40;
        castTime = 2.1f;
        damageType = Skill.DamageType.FIRE;
        requiredLevel = 5;
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/FireballDesc");
        // Both projectile objects must exist under these names when the skill is constructed,
        // because their components are fetched at once.
        effectObjectLeft = GameObject.Find("Proj01_fire_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();
        effectObjectRight = GameObject.Find("Proj01_fire_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();
        effectObjectSpellProjectileLeft.playerPosition = "left";
        effectObjectSpellProjectileRight.playerPosition = "right";

        maxLevel = 8;
        modifiersForLevel.Add(0, 2.30f);
        modifiersForLevel.Add(1, 2.30f);
        modifiersForLevel.Add(2, 2.60f);
        modifiersForLevel.Add(3, 2.90f);
        modifiersForLevel.Add(4, 3.20f);
        modifiersForLevel.Add(5, 3.50f);
        modifiersForLevel.Add(6, 3.80f);
        modifiersForLevel.Add(7, 4.00f);
        modifiersForLevel.Add(8, 4.50f);
    }

    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, playerPosition);
        if (playerPosition == "left")
        {
            // Stopping, resetting to the local origin and then playing restarts the effect cleanly
            // at the caster's side before the projectile moves.
            effectObjectParticleSystemLeft.Stop();
            effectObjectLeft.transform.localPosition = new Vector3(0, 0, 0);
            effectObjectParticleSystemLeft.Play();
            effectObjectSpellProjectileLeft.StartMove();
        }
        else
        {
            effectObjectParticleSystemRight.Stop();
            effectObjectRight.transform.localPosition = new Vector3(0, 0, 0);
            effectObjectParticleSystemRight.Play();
            effectObjectSpellProjectileRight.StartMove();
        }
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100) + "%";
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    public override void SpellReachedWall(GameObject impactObject, string _playerPosition)
    {
        // The wall is broken first and the area damage still follows, so a wall hit both breaks
        // the wall and hurts nearby enemies.
        if (impactObject.GetComponent<BreakableWoodWall>() != null)
        {
            impactObject.GetComponent<BreakableWoodWall>().Break();
        }
        this.SpellReachedTarget(impactObject, _playerPosition);
    }

    public override void SpellReachedTarget(GameObject impactObject, string _playerPosition)
    {
        if (_playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop();
        }
        else
        {
            effectObjectParticleSystemRight.Stop();
        }
        gameManager.DealDamageToAllEnemiesInRangeFromPosition(impactObject.transform.position, GetDamage(), this, 4);
    }

    public override float GetDamage()
    {
        Item itemEquipped = GetEquippedWeapon();
        // Example: damageMin 10 at level 3 gives 10 × 2.90 = 29, plus spirit 60 × 0.05 = 3, for a
        // total of 32. Without a weapon the result is 0.
        if (itemEquipped != null)
        {
            // Damage = Weapon Min damage + Spirit mod on damage
            return (itemEquipped.damageMin * GetDamageModifierForAbilityLevel(GetAbilityLevel())) + (playerStat.spirit * 0.05f);
        }
        return 0;
    }
}
