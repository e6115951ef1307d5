/*
 * Defines a single-target attack that, unless the caster is silenced, picks the closest enemy in
 * sight and sends a homing arrow at it from the caster's side. The constructor caches one arrow
 * object per side, with its particle system and SpellProjectile, and links each projectile to this
 * skill and its side. The projectile reports back through SpellReachedWall, which only stops and
 * hides the arrow, or through SpellReachedTarget, which also hurts the enemy it hit. Damage is the
 * caster's calculated power times a per-level fraction.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class MagicArrow : Skill
{
    /// <summary>
    /// The target chosen at cast time. It is shared by both sides, so a new cast overwrites it.
    /// </summary>
    private GameObject closestEnemy;
    /// <summary>
    /// Fractions of calculated power for each ability level from 0 to 8, with levels 0 and 1 equal;
    /// looking up any other key throws.
    /// </summary>
    private Dictionary<int, float> modifiersForLevel = new Dictionary<int, float>();

    public MagicArrow(GameManager gameManager) : base(gameManager)
    {
        id = 9;
        name = I2.Loc.LocalizationManager.GetTranslation("Skill/MagicArrow");
        image = "SpellBook01_45";
        cooldownInSeconds = 5;
        type = "attack";
        manaCost = 10;
        castTime = 0f;
        description = I2.Loc.LocalizationManager.GetTranslation("Skill/MagicArrowDesc");
        effectObjectLeft = GameObject.Find("Proj01_arrow_left");
        effectObjectParticleSystemLeft = effectObjectLeft.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileLeft = effectObjectLeft.GetComponent<SpellProjectile>();
        effectObjectRight = GameObject.Find("Proj01_arrow_right");
        effectObjectParticleSystemRight = effectObjectRight.GetComponent<ParticleSystem>();
        effectObjectSpellProjectileRight = effectObjectRight.GetComponent<SpellProjectile>();
        effectObjectSpellProjectileLeft.skill = this;
        effectObjectSpellProjectileLeft.playerPosition = "left";
        effectObjectSpellProjectileRight.skill = this;
        effectObjectSpellProjectileRight.playerPosition = "right";

        maxLevel = 8;
        modifiersForLevel.Add(0, 0.20f);
        modifiersForLevel.Add(1, 0.20f);
        modifiersForLevel.Add(2, 0.25f);
        modifiersForLevel.Add(3, 0.30f);
        modifiersForLevel.Add(4, 0.35f);
        modifiersForLevel.Add(5, 0.40f);
        modifiersForLevel.Add(6, 0.50f);
        modifiersForLevel.Add(7, 0.60f);
        modifiersForLevel.Add(8, 0.75f);
    }

    public override string GetModifierDescriptionForLevel(int level)
    {
        return (modifiersForLevel[level] * 100) + "%";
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
        closestEnemy = gameManager.GetClosestEnemyGameObjectInSight();
        if (playerPosition == "left")
        {
            // The arrow is reactivated here because both hit handlers deactivate it. Its particles
            // then restart from the local origin, and it moves at speed 14 toward the chosen
            // target.
            effectObjectLeft.SetActive(true);
            effectObjectParticleSystemLeft.Stop();
            effectObjectLeft.transform.localPosition = new Vector3(0, 0, 0);
            effectObjectParticleSystemLeft.Play();
            effectObjectSpellProjectileLeft.speed = 14;
            effectObjectSpellProjectileLeft.StartMoveToGameObject(closestEnemy);
        }
        else
        {
            effectObjectRight.SetActive(true);
            effectObjectParticleSystemRight.Stop();
            effectObjectRight.transform.localPosition = new Vector3(0, 0, 0);
            effectObjectParticleSystemRight.Play();
            effectObjectSpellProjectileRight.speed = 14;
            effectObjectSpellProjectileRight.StartMoveToGameObject(closestEnemy);
        }
    }

    /// <summary>
    /// A wall hit stops and hides the arrow without dealing any damage.
    /// </summary>
    public override void SpellReachedWall(GameObject impactObject, string _playerPosition)
    {
        if (_playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop();
            effectObjectLeft.SetActive(false);
        }
        else
        {
            effectObjectParticleSystemRight.Stop();
            effectObjectRight.SetActive(false);
        }
    }

    public override void SpellReachedTarget(GameObject impactObject, string _playerPosition)
    {
        if (_playerPosition == "left")
        {
            effectObjectParticleSystemLeft.Stop();
            effectObjectLeft.SetActive(false);
        }
        else
        {
            effectObjectParticleSystemRight.Stop();
            effectObjectRight.SetActive(false);
        }
        // The hit object must carry a BaseEnemy component. Damage is computed at impact, so a
        // power change during the arrow's flight still counts.
        impactObject.GetComponent<BaseEnemy>().Hurt(GetDamage(), this, true, false, true);
    }

    private float GetDamageModifierForAbilityLevel(int abilityLevel)
    {
        return modifiersForLevel[abilityLevel];
    }

    /// <summary>
    /// Example: calculatedPower 80 at level 4 gives 80 × 0.35 = 28. This skill needs no equipped
    /// weapon.
    /// </summary>
    public override float GetDamage()
    {
        return playerStat.calculatedPower * GetDamageModifierForAbilityLevel(GetAbilityLevel());
    }
}
