/*
 * Defines an air-damage area skill that, when run, plays a sound and launches a lightning
 * projectile from the caster's side. The constructor caches one scene object per side, with its
 * particle system and SpellProjectile, and tags each projectile with its side. On arrival,
 * SpellReachedTarget or SpellReachedWall stops that side's particles and damages all enemies in
 * range of the impact point. Damage scales the equipped weapon's maximum damage by a per-level
 * multiplier and adds a spirit bonus.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class ChainLightning : Skill
{
    /// <summary>
    /// Multiplier for each ability level from 0 to 8, with levels 0 and 1 equal; looking up any
    /// other key throws.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();

    public ChainLightning(GameManager gameManager) : base(gameManager)
    {
        id = 4;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/ChainLightning");
        image = "icon_64x64_101";
        cooldownInSeconds = 18;
        type = "aoe_attack";
        manaCost = 29;
        castTime = 1.3f;
        damageType = Skill.DamageType.AIR;
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/ChainLightningDesc");
        // Each named object must exist when the skill is built, because its components are fetched
        // right away.
        effectObjectLeft = GameObject.Find("Proj01_lightning_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();
        effectObjectRight = GameObject.Find("Proj01_lightning_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();
        effectObjectSpellProjectileLeft.playerPosition = "left";
        effectObjectSpellProjectileRight.playerPosition = "right";

        maxLevel = 8;
        modifiersForLevel.Add(0, 1.60f);
        modifiersForLevel.Add(1, 1.60f);
        modifiersForLevel.Add(2, 1.70f);
        modifiersForLevel.Add(3, 1.80f);
        modifiersForLevel.Add(4, 1.95f);
        modifiersForLevel.Add(5, 2.05f);
        modifiersForLevel.Add(6, 2.15f);
        modifiersForLevel.Add(7, 2.20f);
        modifiersForLevel.Add(8, 2.25f);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100) + "%";
    }

    private IEnumerator StopSpell()
    {
        yield return new WaitForSeconds(1f);
        GameObject.Find("Blast01_lightning").GetComponent<ParticleSystem>().Stop();
    }

    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, playerPosition);
        if (playerPosition == "left")
        {
            // Stopping, resetting to the local origin and then playing restarts the effect at the
            // caster's side, even if an earlier cast is still showing.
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

    public override void SpellReachedWall(GameObject impactObject, string _playerPosition)
    {
        // A wall hit counts as a target hit, so the blast still damages enemies near the wall.
        SpellReachedTarget(impactObject, _playerPosition);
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
        // Example: damageMax 20 at level 2 gives 20 × 1.70 = 34, plus spirit 40 × 0.05 = 2, for a
        // total of 36. Without a weapon the result is 0.
        if (itemEquipped != null)
        {
            // Damage = Weapon Max damage + Spirit mod on damage
            return (itemEquipped.damageMax * GetDamageModifierForAbilityLevel(GetAbilityLevel())) + (playerStat.spirit * 0.05f);
        }
        return 0;
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }
}
