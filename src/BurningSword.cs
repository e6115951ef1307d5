/*
 * Fire-typed instant attack that damages the closest enemy in range without the critical flag. Its
 * damage scales with power and the skill's currentLevel field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BurningSword : Skill
{
    public BurningSword(GameManager gameManager) : base(gameManager)
    {
        this.id = 10;
        this.name = "Burning Sword";
        this.description = "Deals fire damage";
        this.image = "skill_atlas_51";
        this.cooldownInSeconds = 6;
        this.type = "attack";
        this.manaCost = 10;
        this.castTime = 0;
        this.damageType = DamageType.FIRE;
    }

    protected override void DoRun()
    {
        gameManager.audioManager.SkillSound(id, playerPosition);
        gameManager.DealDamageToClosestEnemyInRange(GetDamage(), casterPlayerTransform, this, false);
    }

    public override float GetDamage()
    {
        // Uses the currentLevel field, not the per-player ability level: power 10 at currentLevel
        // 2 gives 300, and currentLevel 0 gives 0.
        return  15 * playerStat.power * currentLevel;
    }
    public override float GetDamageModifier(float baseDamage)
    {
        return baseDamage;
    }

    public override void StartCasting(string playerPosition)
    {
    }
}
